/*
 * ScriptableObject asset of excavator options; blockType sets how ExcavatorIgnitionBlock applies
 * blocks and defaults to WrongIgnition.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public class ExcavatorSettings : ScriptableObject
    {
        public bool isAguilonModeAlwaysActive=false;
        public ExcavatorIgnitionBlock.BlockType blockType = ExcavatorIgnitionBlock.BlockType.WrongIgnition;
        public bool hasPowerModes=false;
	}
}
