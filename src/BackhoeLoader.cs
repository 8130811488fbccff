/*
 * Combines a wheel-loader front arm and an excavator back arm on one vehicle, letting only the arm
 * for the current seat take input. CreateIfBackhoeLoader builds the object only when the vehicle
 * has both arm components. The constructor then finds the cargo manager and two cargo anchor
 * switchers, and disables the back arm. SetSeatPosition swaps the arms' enabled flags and moves
 * the cargo to the anchor on the active side.
 */
using UnityEngine;
using System;

namespace VehicleDynamics
{
    public class BackhoeLoader: IBackhoeLoader
    {
        private SeatPositionType seatPosition;
        private IWheelLoader frontArm;
        private IExcavatorBackhoe backArm;
        private CargoAnchorSwitcher frontCargoAnchor;
        private CargoAnchorSwitcher backCargoAnchor;
        private CargoManager cargoManager;
        private Vehicle vehicle;

        public SeatPositionType SeatPosition { get {
                return seatPosition;
            } }

        public enum SeatPositionType
        {
            front,
            back
        }

        /// <summary>
        /// Returns null unless the vehicle exposes both an IWheelLoader and an IExcavatorBackhoe,
        /// so callers can probe any vehicle.
        /// </summary>
        public static BackhoeLoader CreateIfBackhoeLoader(Vehicle v)
        {
            IWheelLoader frontArm = v.GetInteriorComponent<IWheelLoader>();
            IExcavatorBackhoe backArm = v.GetInteriorComponent<IExcavatorBackhoe>();

            if (frontArm != null && backArm != null)
            {
                return new BackhoeLoader(v, frontArm, backArm);
            }
            else
            {
                return null;
            }
        }

        /// <summary>
        /// seatPosition keeps its default, front, which matches the back arm being disabled here;
        /// no anchor switch happens at construction.
        /// </summary>
        private BackhoeLoader(Vehicle v, IWheelLoader frontArm, IExcavatorBackhoe backArm)
        {
            vehicle = v;
            this.frontArm = frontArm;
            this.backArm = backArm;
            cargoManager = v.GetComponentInChildren<CargoManager>();
            FindCargoAndAnchors(v);
            backArm.Enabled = false;
        }

        private void FindCargoAndAnchors(Vehicle v)
        {
            cargoManager = v.GetComponentInChildren<CargoManager>();
            // Sorting orders switchers by local z, largest first. Example: switchers at local z
            // 2.5 and -1.0 give front = 2.5 and back = -1.0. At least two switchers must exist for
            // the indexing below.
            CargoAnchorSwitcher[] anchorSwitchers =  v.GetComponentsInChildren<CargoAnchorSwitcher>();
            Array.Sort(anchorSwitchers, delegate (CargoAnchorSwitcher a, CargoAnchorSwitcher b)
            {
                float aPositionRelativeToVehicle = v.transform.InverseTransformPoint(a.transform.position).z;
                float bPositionRelativeToVehicle = v.transform.InverseTransformPoint(b.transform.position).z;

                if (aPositionRelativeToVehicle > bPositionRelativeToVehicle)
                {
                    return -1;
                }
                return 1;
            });
            frontCargoAnchor=anchorSwitchers[0];
            backCargoAnchor = anchorSwitchers[1];
        }

        public void SetSeatPosition(SeatPositionType position)
        {
            // A call with the current position changes nothing, so the cargo is not released and
            // re-anchored each time.
            if(seatPosition != position)
            {
                switch (position)
                {
                    case SeatPositionType.front:
                        frontArm.ArmEnabled = true;
                        backArm.Enabled = false;
                        SetFrontCargoAnchor();
                        break;
                    case SeatPositionType.back:
                        frontArm.ArmEnabled = false;
                        backArm.Enabled = true;
                        SetBackCargoAnchor();
                        break;
                }
                seatPosition = position;
            }
        }

        private void SetFrontCargoAnchor()
        {
            SwitchCargoAnchor(frontCargoAnchor, backCargoAnchor);
        }

        private void SetBackCargoAnchor()
        {
            SwitchCargoAnchor(backCargoAnchor, frontCargoAnchor);
        }

        private void SwitchCargoAnchor(CargoAnchorSwitcher newAnchor, CargoAnchorSwitcher anchorToBeReleased)
        {
            // Release runs first, so the old anchor lets go of the cargo manager before the new
            // one takes it.
            anchorToBeReleased.Release(cargoManager);
            newAnchor.Anchor(cargoManager);
        }
    }
}
