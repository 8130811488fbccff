/*
 * Turns the key and lets blocker objects keep it from turning On.
 */
namespace VehicleDynamics
{
    public interface IIgnitionController
    {
        IgnitionController.IgnitionStatus Status { get; }

        void SetStatus(IgnitionController.IgnitionStatus status);
        void SetBlocked(object blocker, bool blocked);
    }
}
