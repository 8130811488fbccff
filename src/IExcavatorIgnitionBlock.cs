/*
 * Sets or lifts a block whose effect the settings' block type decides.
 */
namespace VehicleDynamics
{
    public interface IExcavatorIgnitionBlock
    {
        void SetBlocked(bool isBlocked);
    }
}
