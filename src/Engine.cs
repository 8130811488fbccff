/*
 * Answers engine questions for the vehicle passed to SetVehicle: rpm figures come from its
 * VehiclePhysics vehicle, and working comes from its ignition controller. SetVehicle must run
 * first, since every other member reads the two fields it fills.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    /// <summary>
    /// Works while the ignition is not off; the rpm figures are the VehiclePhysics vehicle's.
    /// </summary>
    public class Engine : IEngine
    {
        private IIgnitionController ignitionController;
        private VehicleBase vehicleBase;

        public void SetVehicle(Vehicle vehicle)
        {
            ignitionController = vehicle.GetInteriorComponent<IIgnitionController>();
            vehicleBase = vehicle.VehicleBase;
        }

        public float Rpm()
        {
            // Nothing is cached; each call reads the vehicle's current value.
            return vehicleBase.engineRpm;
        }

        public float IdleRpm { get { return vehicleBase.engineIdleRpm; } }

        public float MaxRpm { get { return vehicleBase.engineMaxRpm; } }

        public bool IsWorking()
        {
            return ignitionController.Status != IgnitionController.IgnitionStatus.Off;
        }
    }
}
