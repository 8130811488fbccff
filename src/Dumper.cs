/*
 * Wraps a vehicle's DumperControl, scaling its dump rate with engine rpm and muting dump input
 * while the engine is not working. CreateIfDumper returns null for vehicles without a
 * DumperControl, and the flag properties only store values.
 */
using UnityEngine;
using VehiclePhysics.Specialized;

namespace VehicleDynamics
{
    public class Dumper : IDumper
    {
        private DumperControl dumperControl;
        private IEngine engine;
        private bool floatingDump;
        private float initialDumpRate;
        private const float MaxRpmPowerBoostModifier = 1.4f;

        public static Dumper CreateIfDumper(Vehicle vehicle)
        {
            DumperControl dumperControl = vehicle.VehicleBase.GetComponent<DumperControl>();
            if (dumperControl != null)
            {
                IEngine engine = vehicle.GetInteriorComponent<IEngine>();
                return new Dumper(dumperControl, engine);
            }
            return null;
        }

        private Dumper(DumperControl dumperControl, IEngine engine)
        {
            this.engine = engine;
            this.dumperControl = dumperControl;
            // The base rate is captured once, so each SetDumpInput scales from it instead of
            // compounding earlier boosts.
            initialDumpRate = dumperControl.rate;
        }

        public void SetDumpInput(float input)
        {
            // The multiplier comes from MathUtils.Scale, given the current rpm, the bounds IdleRpm
            // to MaxRpm, and the outputs 1 to MaxRpmPowerBoostModifier. The rate is recomputed on
            // every call, even when the input is zero.
            float adaptedDumpRate = MathUtils.Scale(engine.Rpm(), engine.IdleRpm, engine.MaxRpm, 1, MaxRpmPowerBoostModifier);
            dumperControl.rate = initialDumpRate * adaptedDumpRate;
            dumperControl.input = engine.IsWorking() ? input : 0;
        }

        public Quaternion DumpLocalRotation { get { return dumperControl.dumpBodyJoint.transform.localRotation; }}

        public float DumpPosition { get { return dumperControl.position; } }

        public bool FloatingDump { get { return floatingDump; } set { floatingDump = value; } }    

        public bool FixedDump { get; set; }

        public bool IsDumpGoingUp { get; set; }

        public bool IsDumpGoingDown { get; set; }
    }
}
