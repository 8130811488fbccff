/*
 * Adds the backhoe's one bucket, whose input the tests expect negated on the control.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IExcavatorBackhoe : IExcavator
    {
        float BucketPosition { get; }
        Quaternion BucketLocalRotation { get; }

        void SetBucketInput(float input);
        float GetBucketInput();
    }
}
