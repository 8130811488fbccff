/*
 * Wraps the VehiclePhysics vehicle's speed and tracksBlocked flag. SetVehicle, which Vehicle's
 * Awake calls through reflection, must run before the other two methods, because both read the
 * stored VehicleBase.
 */
using VehiclePhysics;
using System.Collections.Generic;
using System;

namespace VehicleDynamics
{
    /// <summary>
    /// The VehiclePhysics vehicle's tracks: moving from a speed of 0.05 on, blocked while any
    /// blocker holds.
    /// </summary>
    public class Tracks : ITracks
    {
        private List<object> blockersList = new List<object>();
        private VehicleBase vehicleBase;

        public void SetVehicle(Vehicle vehicle)
        {
            vehicleBase = vehicle.VehicleBase;
        }

        public bool AreTracksMoving()
        {
            // The sign is dropped, so reversing at speed -1 counts as moving, while 0.04 does not.
            return Math.Abs(vehicleBase.speed) >= 0.05f;
        }

        public void SetBlocked(object blocker, bool blocked)
        {
            if (blocked && !blockersList.Contains(blocker))
            {
                blockersList.Add(blocker);
            }
            else if (!blocked)
            {
                blockersList.Remove(blocker);
            }
            // Recomputed on every call, so the flag clears only once the last blocker is released.
            vehicleBase.tracksBlocked = blockersList.Count > 0;
        }
    }
}
