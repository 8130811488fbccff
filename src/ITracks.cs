/*
 * Tells whether the tracks move; blocker objects can block them.
 */
namespace VehicleDynamics
{
    public interface ITracks
    {
        void SetBlocked(object blocker, bool blocked);
        bool AreTracksMoving();
    }
}
