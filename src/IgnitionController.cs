/*
 * Keeps the key status and a duplicate-free list of blocker objects; the status is Off until first
 * set, because Off is the enum's first value. A refused On leaves the status as it was, and adding
 * a blocker never turns a running ignition Off.
 */
using System.Collections.Generic;

namespace VehicleDynamics
{
    public class IgnitionController : IIgnitionController
    {
        private List<object> blockersList = new List<object>();

        public enum IgnitionStatus
        {
            Off,
            On
        }

        public IgnitionStatus Status { get; private set; }

        /// <summary>
        /// Turns the key; while a blocker holds, the key cannot turn the ignition on.
        /// </summary>
        public void SetStatus(IgnitionStatus status)
        {
            if (status == IgnitionStatus.Off || blockersList.Count == 0)
            {
                Status = status;
            }
        }

        public void SetBlocked(object blocker, bool blocked)
        {
            // Releasing an unlisted blocker does nothing, and one release removes a listed blocker
            // fully because it is never listed twice.
            if (blocked && !blockersList.Contains(blocker))
            {
                blockersList.Add(blocker);
            }
            else if (!blocked)
            {
                blockersList.Remove(blocker);
            }
        }
    }
}
