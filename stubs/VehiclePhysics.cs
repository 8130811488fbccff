// Stand-in for the VehiclePhysics library, which can't be had here: the fields that the module
// reads and writes, and no physics. The host (example, tests) sets what the library would
// compute, such as rpm, speed and joint positions.
using UnityEngine;

namespace VehiclePhysics
{
    public class VehicleBase : MonoBehaviour
    {
        public float engineRpm;
        public float engineIdleRpm;
        public float engineMaxRpm;
        public float speed;
        public bool tracksBlocked;
    }
}

namespace VehiclePhysics.Specialized
{
    public class ExcavatorLoaderControl : MonoBehaviour
    {
        public float swingInput;
        public float boomInput;
        public float armInput;
        public float rearBucketInput;
        public float frontBucketInput;

        public float swingInputGravity;
        public float boomInputGravity;
        public float armInputGravity;
        public float rearBucketInputGravity;
        public float frontBucketInputGravity;

        public bool autoLeveling;

        public float swingPosition;
        public float boomPosition;
        public float armPosition;
        public float rearBucketPosition;
        public float frontBucketPosition;

        public Transform swingJoint;
        public Transform boomJoint;
        public Transform armJoint;
        public Transform rearBucketJoint;
        public Transform frontBucketJoint;
    }

    public class DumperControl : MonoBehaviour
    {
        public float input;
        public float rate;
        public float position;
        public Transform dumpBodyJoint;
    }
}
