/*
 * Awake fills a list of plain objects in a fixed order: ignition, engine and tracks, then at most
 * one arm with its ExcavatorIgnitionBlock, a WheelLoader when flagged, and each IGrillDryControl
 * found under this object. Each object with a public SetVehicle method then receives this Vehicle.
 * The dumper and backhoe loader are created after that pass, so the pass never reaches them.
 */
using UnityEngine;
using VehiclePhysics;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace VehicleDynamics
{
    /// <summary>
    /// The start, which Unity wakes: Awake creates the interior components of the machine that
    /// the settings and the VehiclePhysics vehicle describe, and hands each the vehicle.
    /// </summary>
    public class Vehicle : MonoBehaviour
    {
        public ExcavatorSettings excavatorSettings;
        public bool hasWheelLoader;

        /// <summary>
        /// Null until Awake runs, so GetInteriorComponent needs the object to have woken first.
        /// </summary>
        private List<object> interiorComponents;

        public VehicleBase VehicleBase { get; private set; }

        private void Awake()
        {
            VehicleBase = GetComponentInChildren<VehicleBase>();
            interiorComponents = new List<object> { new IgnitionController(), new Engine(), new Tracks() };

            IExcavator excavator = null;
            // This is checked before the general case because loader settings are also
            // ExcavatorSettings; any other non-null settings, backhoe ones included, give the
            // backhoe arm.
            if (excavatorSettings is ExcavatorLoaderSettings loaderSettings)
            {
                excavator = new ExcavatorLoader(loaderSettings);
            }
            else if (excavatorSettings != null)
            {
                excavator = new ExcavatorBackhoe(excavatorSettings);
            }
            if (excavator != null)
            {
                interiorComponents.Add(excavator);
                interiorComponents.Add(new ExcavatorIgnitionBlock(excavator, excavatorSettings));
            }

            if (hasWheelLoader)
            {
                interiorComponents.Add(new WheelLoader());
            }
            foreach (IGrillDryControl grillDryControl in GetComponentsInChildren<IGrillDryControl>())
            {
                grillDryControl.SetVehiclePhysics(VehicleBase);
                interiorComponents.Add(grillDryControl);
            }

            foreach (object component in interiorComponents)
            {
                // Looked up by name on the runtime type, so any component with a public SetVehicle
                // is handed this vehicle.
                MethodInfo setVehicle = component.GetType().GetMethod("SetVehicle");
                if (setVehicle != null)
                {
                    setVehicle.Invoke(component, new object[] { this });
                }
            }

            // Each returns null when the vehicle is not that machine; the tests expect no dumper
            // without a DumperControl and no backhoe loader without the wheel loader.
            AddIfNotNull(Dumper.CreateIfDumper(this));
            AddIfNotNull(BackhoeLoader.CreateIfBackhoeLoader(this));
        }

        private void AddIfNotNull(object component)
        {
            if (component != null)
            {
                interiorComponents.Add(component);
            }
        }

        /// <summary>
        /// The first interior component that is a T, else null.
        /// </summary>
        public T GetInteriorComponent<T>()
        {
            // Matches by assignability, so asking for IExcavator returns whichever arm Awake made.
            return interiorComponents.OfType<T>().FirstOrDefault();
        }
    }
}
