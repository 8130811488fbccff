/*
 * Adds front and rear buckets and the bucket pedals; the tests read a positive front bucket input
 * as the open pedal and a negative one as the close pedal.
 */
using UnityEngine;

namespace VehicleDynamics
{
    public interface IExcavatorLoader : IExcavator
    {
        float FrontBucketPosition { get; }
        float RearBucketPosition { get; }
        Quaternion FrontBucketLocalRotation { get; }
        Quaternion RearBucketLocalRotation { get; }

        void SetRearBucketInput(float input);
        void SetFrontBucketInput(float input);
        float GetRearBucketInput();
        float GetFrontBucketInput();
        float GetOpenBucketPedal();
        float GetCloseBucketPedal();
        bool IsBucketOpening();
    }
}
