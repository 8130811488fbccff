/*
 * Holds the wheel loader arm's enabled flag, true until set otherwise.
 */
namespace VehicleDynamics
{
    public class WheelLoader : IWheelLoader
    {
        private bool armEnabled = true;

        public bool ArmEnabled { get { return armEnabled; } set { armEnabled = value; } }
    }
}
