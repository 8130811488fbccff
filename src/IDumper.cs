/*
 * Tips a dumper's body through one input and exposes its position, rotation and its hold and
 * movement flags.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IDumper
    {
        Quaternion DumpLocalRotation { get; }
        float DumpPosition { get; }
        bool FloatingDump { get; set; }
        bool FixedDump { get; set; }
        bool IsDumpGoingUp { get; set; }
        bool IsDumpGoingDown { get; set; }

        void SetDumpInput(float input);
    }
}
