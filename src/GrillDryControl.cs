/*
 * MonoBehaviour holding one drying flag, false until SetDryer writes it; GrillsAreDrying returns
 * the last value written.
 */
using UnityEngine;
using VehiclePhysics;

namespace VehicleDynamics
{
    public class GrillDryControl : MonoBehaviour, IGrillDryControl {
        private bool _isDrying = false;

        public bool GrillsAreDrying()
        {
            return _isDrying;
        }

        public void SetDryer(bool dryerEnabled)
        {
            _isDrying = dryerEnabled;
        }

        public void SetVehiclePhysics(VehicleBase vehiclebase)
        {
        }
    }
}
