/*
 * An ExcavatorSettings subtype that adds no fields of its own.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public class ExcavatorBackhoeSettings : ExcavatorSettings
    {
    }
}
