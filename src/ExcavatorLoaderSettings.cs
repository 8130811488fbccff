/*
 * Adds loader options: moving tracks can veto front bucket input, and level-cylinder mode turns on
 * auto leveling.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public class ExcavatorLoaderSettings: ExcavatorSettings
    {
        public bool areTracksBlockingBucketOpening = false;
        public bool usesLevelCylinder = false;
	}
}
