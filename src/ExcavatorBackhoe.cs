/*
 * Filters operator input for the swing, boom, arm and bucket joints before writing it into an
 * ExcavatorLoaderControl. Each Set*Input call multiplies the input by the product of the
 * registered speed rates and compares its sign with the collision direction seen from that joint's
 * transform. It writes zero unless the engine is working, the component is enabled and no blocker
 * is registered. Collision checkers report through OnCollision, which stores an averaged direction
 * and sets each joint's input gravity to 100 while contact lasts. SetVehicle must run first,
 * because it creates the collections and arrays the other methods use.
 */
using UnityEngine;
using VehiclePhysics.Specialized;
using System.Collections.Generic;
using System;

namespace VehicleDynamics
{
    public partial class ExcavatorBackhoe : IExcavatorBackhoe
    {
        private ExcavatorLoaderControl excavatorControl;
        /// <summary>
        /// Transforms indexed 0 swing, 1 boom, 2 arm, 3 bucket for collision lookups; the list
        /// needs at least four entries.
        /// </summary>
        private List<Transform> jointsDirections;
        private IEngine engine;
        private bool IsColliding;
        /// <summary>
        /// Normalized average of the checkers' world-space directions, or zero when nothing
        /// collides; every Set*Input call reads it.
        /// </summary>
        private Vector3 collisionDirection;

        /// <summary>
        /// Objects currently blocking input; any entry forces every written input to zero.
        /// </summary>
        private List<object> blockersList;
        /// <summary>
        /// Per-caller speed multipliers, keyed by the identity passed to SetSpeedRate.
        /// </summary>
        private Dictionary<object, float> rateModifiersDict;
        private ExcavatorSettings settings;

        public bool AguilonMode { get; private set; }

        /// <summary>
        /// Product of every value in rateModifiersDict; it is 1 while none are registered.
        /// </summary>
        private float _speedRate = 1f;

        private bool enabled = true;

        /// <summary>
        /// Each flag is true when the last input to that joint pushed against the collision, so the
        /// matching Is...Moving method reports movement even when the written input is zero.
        /// </summary>
        private bool AguilonActivatedInBucket;
        private bool AguilonActivatedInBoom;
        private bool AguilonActivatedInArm;
        private bool AguilonActivatedInSwing;

        private bool isBlocked;

        public ExcavatorBackhoe(ExcavatorSettings _settings)
        {
            settings = _settings;
        }

        public void SetVehicle(Vehicle vehicle)
        {
            blockersList = new List<object>();
            rateModifiersDict = new Dictionary<object, float>();
            excavatorControl = vehicle.VehicleBase.GetComponent<ExcavatorLoaderControl>();
            jointsDirections = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms;
            initialSwingGravityFactor = excavatorControl.swingInputGravity;
            initialArmGravityFactor = excavatorControl.armInputGravity;
            initialBoomGravityFactor = excavatorControl.boomInputGravity;
            initialFrontBucketGravityFactor = excavatorControl.frontBucketInputGravity;
            hydraulicsCompressionsInJoints = new float[3];
            engine = vehicle.GetInteriorComponent<IEngine>();
            collisionCheckers = vehicle.VehicleBase.GetComponentsInChildren<CollisionChecker>(true);
            foreach (CollisionChecker collisionChecker in collisionCheckers)
            {
                // Checkers are gathered including inactive ones, and each one's OnCollision event
                // is routed to OnCollision.
                collisionChecker.OnCollision += OnCollision;
            }
        }

        public void SetSwingInput(float input)
        {
            input *= _speedRate;
            AguilonActivatedInSwing = false;
            // Components within ±0.1 count as zero, so a nearly perpendicular collision does not
            // stop the swing. Example: local x 0.6 with input -0.4 fails every clause, so the
            // swing gets 0 and the aguilon flag is set; the same collision with input 0.4 passes.
            Vector3 localColl = RoundToZero(jointsDirections[0].InverseTransformDirection(collisionDirection));
            if ((input > 0 && localColl.x >= 0)|| (input < 0 && localColl.x <= 0) || input == 0)
            {
                excavatorControl.swingInput = IsOn() && enabled && !isBlocked ? input : 0;
            }
            else 
            {
                excavatorControl.swingInput = 0; 
                AguilonActivatedInSwing = true;
            }
        }

        public void SetBoomInput(float input)
        {
            input *= _speedRate;
            AguilonActivatedInBoom = false;
            Vector3 localColl = RoundToZero(jointsDirections[1].InverseTransformDirection(collisionDirection));
            // Input moving toward the free side of local y, or zero input, passes through the
            // usual gates; input pushing into the collision goes to the else branch.
            if ((input < 0 && localColl.y <= 0) || (input > 0 && localColl.y >= 0) || input == 0)
            {
                excavatorControl.boomInput = IsOn() && enabled && !isBlocked ? input : 0;
            }
            else
            {
                // With aguilon resolution on, the joint stops against the obstacle; otherwise the
                // push is scaled by a factor that ramps up from 0 while the input is held.
                if (IsAguilonModeResolve())
                {
                    excavatorControl.boomInput = 0;
                }
                else 
                { 
                    excavatorControl.boomInput = IsOn() && enabled && !isBlocked ? input * HydraulicCompresionFactor(input, 0) : 0; 
                }
                AguilonActivatedInBoom = true;
            }
        }

        public void SetArmInput(float input)
        {
            input *= _speedRate;
            AguilonActivatedInArm = false;
            // Same rule as the boom, using the arm transform and compression slot 1.
            Vector3 localColl = RoundToZero(jointsDirections[2].InverseTransformDirection(collisionDirection));
            if ((input < 0 && localColl.y <= 0) || (input > 0 && localColl.y >= 0) || input == 0)
            {
                excavatorControl.armInput = IsOn() && enabled && !isBlocked ? input : 0;
            }
            else
            {
                if (IsAguilonModeResolve())
                {
                    excavatorControl.armInput = 0;
                }
                else
                {
                    excavatorControl.armInput = IsOn() && enabled && !isBlocked ? input * HydraulicCompresionFactor(input, 1) : 0;
                }
                AguilonActivatedInArm = true;
            }
        }

        public void SetBucketInput(float input)
        {
            // The sign is flipped before any check, so a positive caller input writes a negative
            // frontBucketInput and is tested against a negative local y.
            input = -input;
            input *= _speedRate;
            AguilonActivatedInBucket = false;
            Vector3 localColl = RoundToZero(jointsDirections[3].InverseTransformDirection(collisionDirection));
            if ((input < 0 && localColl.y <= 0) || (input > 0 && localColl.y >= 0) || input == 0)
            {
                excavatorControl.frontBucketInput = IsOn() && enabled && !isBlocked ? input : 0;
            }
            else
            {
                if (IsAguilonModeResolve())
                {
                    excavatorControl.frontBucketInput = 0;
                }
                else
                {
                    // The bucket uses compression slot 2, the last entry of the three-element
                    // array.
                    excavatorControl.frontBucketInput = IsOn() && enabled && !isBlocked ? input * HydraulicCompresionFactor(input, 2) : 0;
                }
                AguilonActivatedInBucket = true;
            }
        }

        public void SetAguilonMode(bool _enable)
        {
            AguilonMode = _enable;
        }

        /// <summary>
        /// Rates from different identities multiply, and re-registering an identity replaces its
        /// value. Example: 0.5 and 0.8 give 0.4; setting the first to 1 later gives 0.8. A zero
        /// rate zeroes every input until it is replaced.
        /// </summary>
        public void SetSpeedRate(object identity, float rate)
        {
            if (!rateModifiersDict.ContainsKey(identity))
            {
                rateModifiersDict.Add(identity, rate);
            }
            else
            {
                rateModifiersDict[identity] = rate;
            }
            
            _speedRate = 1;
            foreach (float r in rateModifiersDict.Values)
            {
                _speedRate *= r;
            }
        }

        /// <summary>
        /// The getters return the value last written to the control, after gating and scaling, not
        /// the raw operator input.
        /// </summary>
        public float GetSwingInput()
        {
            return excavatorControl.swingInput;
        }

        public float GetBoomInput()
        {
            return excavatorControl.boomInput;
        }

        public float GetArmInput()
        {
            return excavatorControl.armInput;
        }

        public float GetBucketInput()
        {
            return excavatorControl.frontBucketInput;
        }

        private bool IsOn()
        {
            return engine.IsWorking();
        }

        public float BoomPosition
        {
            get
            {
                return excavatorControl.boomPosition;
            }
        }

        public float ArmPosition
        {
            get
            {
                return excavatorControl.armPosition;
            }
        }

        public float BucketPosition
        {
            get
            {
                return excavatorControl.frontBucketPosition;
            }
        }

        public float SwingPosition
        {
            get
            {
                return excavatorControl.swingPosition;
            }
        }

        public Quaternion SwingLocalRotation { get { return excavatorControl.swingJoint.transform.localRotation; } }

        public Quaternion BoomLocalRotation { get { return excavatorControl.boomJoint.transform.localRotation; } }

        public Quaternion ArmLocalRotation { get { return excavatorControl.armJoint.transform.localRotation; } }

        public Quaternion BucketLocalRotation { get { return excavatorControl.frontBucketJoint.transform.localRotation; } }

        /// <summary>
        /// The 0.05 threshold ignores tiny residual inputs; the aguilon flag keeps reporting
        /// movement while the joint is held against an obstacle.
        /// </summary>
        public bool IsBoomMoving()
        {
            return Math.Abs(excavatorControl.boomInput) >= 0.05f || AguilonActivatedInBoom;
        }

        public bool IsArmMoving()
        {
            return  Math.Abs(excavatorControl.armInput) >= 0.05f || AguilonActivatedInArm;
        }

        public bool IsSwingMoving()
        {
            return Math.Abs(excavatorControl.swingInput) >= 0.05f || AguilonActivatedInSwing; 
        }

        public bool IsBucketMoving()
        {
            return Math.Abs(excavatorControl.frontBucketInput) >= 0.05f || AguilonActivatedInBucket;
        }

        /// <summary>
        /// Returns true if Aguilon will be resolved
        /// </summary>
        private bool IsAguilonModeResolve()
        {
            // The settings flag overrides the runtime AguilonMode toggle.
            if(settings.isAguilonModeAlwaysActive)
            {
                return true;
            }

            return AguilonMode;
        }

        public bool Enabled { get { return enabled; } set { enabled = value; } }

        private float initialSwingGravityFactor;
        private float initialArmGravityFactor;
        private float initialBoomGravityFactor;
        private float initialFrontBucketGravityFactor;
        /// <summary>
        /// Acts only on a change of state. Entering a collision sets all four input gravities to
        /// 100 and clears the compression ramps, so a scaled push restarts from zero. Leaving
        /// restores the gravities captured in SetVehicle.
        /// </summary>
        private void CollisionFriction(bool enable)
        {
            if (IsColliding != enable)
            {
                excavatorControl.swingInputGravity = enable ? 100 : initialSwingGravityFactor;
                excavatorControl.armInputGravity = enable ? 100 : initialArmGravityFactor;
                excavatorControl.boomInputGravity = enable ? 100 : initialBoomGravityFactor;
                excavatorControl.frontBucketInputGravity = enable ? 100 : initialFrontBucketGravityFactor;

                if (enable)
                {
                    for (int i = 0; i < hydraulicsCompressionsInJoints.Length; i++)
                    {
                        hydraulicsCompressionsInJoints[i] = 0;
                    }
                }

                IsColliding = enable;
            }
        }

        /// <summary>
        /// Magnitudes up to 0.1 become 0: 0.08 gives 0, and -0.25 stays -0.25.
        /// </summary>
        private float RoundToZero(float value)
        {
            return Mathf.Abs(value) > 0.1f ? value : 0;
        }

        private Vector3 RoundToZero(Vector3 value)
        {
            return new Vector3(RoundToZero(value.x), RoundToZero(value.y), RoundToZero(value.z));
        }

        private float[] hydraulicsCompressionsInJoints;
        /// <summary>
        /// Ramp for inputs pushing into a collision. Inputs under 0.1 in magnitude reset the slot;
        /// larger ones grow it by |input|·deltaTime, clamped to 1, and the square is returned.
        /// Example: input 0.5 at deltaTime 0.02 adds 0.01 per frame; after 50 frames the slot is
        /// 0.5 and the factor 0.25, and the slot reaches 1 after 100 frames.
        /// </summary>
        private float HydraulicCompresionFactor(float input, int id)
        {
            input = Mathf.Abs(input);
            if (input < 0.1f){
                hydraulicsCompressionsInJoints[id] = 0;
            }else {
                hydraulicsCompressionsInJoints[id] = Mathf.Clamp01(hydraulicsCompressionsInJoints[id] + (input * Time.deltaTime));
            }
            return Mathf.Pow(hydraulicsCompressionsInJoints[id], 2);
        }

        private CollisionChecker[] collisionCheckers;
        /// <summary>
        /// Averages only checkers with a nonzero direction, then normalizes. Unity's Normalize
        /// leaves a zero vector at zero, so friction turns off when no checker reports. Example:
        /// (0,1,0), (1,0,0) and one zero checker give (0.5,0.5,0), normalized to about
        /// (0.71,0.71,0).
        /// </summary>
        private void OnCollision()
        {
            collisionDirection = Vector3.zero;
            int numberOfCollisions = 0;
            for (int i = 0; i < collisionCheckers.Length; i++)
            {
                if (collisionCheckers[i].CollisionDirection != Vector3.zero)
                {
                    numberOfCollisions++;
                }
                collisionDirection += collisionCheckers[i].CollisionDirection;
            }

            if (numberOfCollisions > 0)
            {
                collisionDirection /= numberOfCollisions;
            }

            collisionDirection.Normalize();
            CollisionFriction(collisionDirection != Vector3.zero);
        }

        /// <summary>
        /// Repeated blocks by the same object count once, and unblocking an unlisted object is
        /// ignored; isBlocked stays true until every blocker is removed.
        /// </summary>
        public void SetBlocked(object blocker, bool blocked)
        {
            if (blocked)
            {
                if (!blockersList.Contains(blocker))
                {
                    blockersList.Add(blocker);
                }
            }else
            {
                if (blockersList.Contains(blocker))
                {
                    blockersList.Remove(blocker);
                }
            }

            if(isBlocked != (blockersList.Count > 0))
            {
                isBlocked = blockersList.Count > 0;
            }
        }
    }
}
