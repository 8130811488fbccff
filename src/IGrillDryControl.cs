/*
 * Switches a grill dryer, reports drying and takes the VehiclePhysics vehicle.
 */
using VehiclePhysics;

namespace VehicleDynamics
{
    public interface IGrillDryControl
    {
        bool GrillsAreDrying();
        void SetDryer(bool dryerEnabled);
        void SetVehiclePhysics(VehicleBase vehiclebase);
    }
}
