/*
 * Whether the wheel loader's arm is enabled; it can be switched.
 */
namespace VehicleDynamics
{
    public interface IWheelLoader
    {
        bool ArmEnabled { get; set; }
    }
}
