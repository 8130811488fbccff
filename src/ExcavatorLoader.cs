/*
 * Gates operator input for an excavator-loader's swing, boom, arm, rear bucket and front bucket
 * before writing it to an ExcavatorLoaderControl. Every input is multiplied by the combined speed
 * rate and forced to zero unless the engine runs, the component is enabled and no blocker is
 * registered. All joints except the front bucket also check the input's sign against the collision
 * direction in a joint transform. Collision checkers feed OnCollision, which averages their
 * directions and raises input gravities to 100 during contact. Moving tracks can also veto front
 * bucket input, and SetVehicle must be called before anything else.
 */
using UnityEngine;
using VehiclePhysics.Specialized;
using System.Collections.Generic;
using System;

namespace VehicleDynamics
{
    public partial class ExcavatorLoader : IExcavatorLoader
    {
        private ExcavatorLoaderControl excavatorControl;
        /// <summary>
        /// Transforms for collision lookups: 0 swing, 1 boom, 2 arm, 3 rear bucket. Index 0 is also
        /// used for the arm when a level cylinder is present.
        /// </summary>
        private List<Transform> jointsDirections;
        private IEngine engine;
        private ITracks tracks;
        private bool isColliding;
        /// <summary>
        /// World-space unit vector of the averaged collision, or zero when nothing collides.
        /// </summary>
        private Vector3 collisionDirection;

        public bool AguilonMode { get; private set; }

        /// <summary>
        /// Registered blockers; input stays zeroed while any remain.
        /// </summary>
        private List<object> blockersList;
        private Dictionary<object, float> rateModifiersDict;
        private ExcavatorLoaderSettings settings;

        /// <summary>
        /// Combined multiplier applied first in each Set*Input call; it starts at 1.
        /// </summary>
        private float _speedRate = 1f;

        private bool enabled = true;

        /// <summary>
        /// Set when the last input to the joint pushed into the collision; AguilonActivatedInBucket
        /// belongs to the rear bucket.
        /// </summary>
        private bool AguilonActivatedInBucket;
        private bool AguilonActivatedInBoom;
        private bool AguilonActivatedInArm;
        private bool AguilonActivatedInSwing;
        private bool isBlocked;

        public ExcavatorLoader(ExcavatorLoaderSettings _settings)
        {
            settings = _settings;
        }

        public void SetVehicle(Vehicle vehicle)
        {
            blockersList = new List<object>();
            rateModifiersDict = new Dictionary<object, float>();
            excavatorControl = vehicle.VehicleBase.GetComponent<ExcavatorLoaderControl>();
            // The level-cylinder setting also turns on the control's auto leveling, and it decides
            // which axis SetArmInput tests.
            excavatorControl.autoLeveling = settings.usesLevelCylinder;
            jointsDirections = vehicle.VehicleBase.GetComponent<VPPIntegration>().miscellaneousTransforms;
            initialSwingGravityFactor = excavatorControl.swingInputGravity;
            initialArmGravityFactor = excavatorControl.armInputGravity;
            initialBoomGravityFactor = excavatorControl.boomInputGravity;
            initialRearBucketGravityFactor = excavatorControl.rearBucketInputGravity;
            initialFrontBucketGravityFactor = excavatorControl.frontBucketInputGravity;
            // Three compression slots: boom 0, arm 1, rear bucket 2; the front bucket has none.
            hydraulicsCompressionsInJoints = new float[3];
            engine = vehicle.GetInteriorComponent<IEngine>();
            tracks = vehicle.GetInteriorComponent<ITracks>();

            collisionCheckers = vehicle.VehicleBase.GetComponentsInChildren<CollisionChecker>(true);
            foreach (CollisionChecker collisionChecker in collisionCheckers)
            {
                collisionChecker.OnCollision += OnCollision;
            }
        }

        public void SetSwingInput(float input)
        {
            input *= _speedRate;
            AguilonActivatedInSwing = false;
            // After components under 0.1 are rounded away, the swing passes when its sign agrees
            // with local x or either one is zero. Example: local x -0.7 and input 0.3 fail, so 0
            // is written and the aguilon flag is set.
            Vector3 localColl = RoundToZero(jointsDirections[0].InverseTransformDirection(collisionDirection));
            if ((input > 0 && localColl.x >= 0) || (input < 0 && localColl.x <= 0) || input == 0)
            {
                excavatorControl.swingInput = IsOn() && enabled && !isBlocked? input : 0;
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
            // Only local y matters for the boom. A push toward a positive y component, such as
            // input -0.5 against y 0.4, takes the else branch.
            float localColl = RoundToZero(jointsDirections[1].InverseTransformDirection(collisionDirection)).y;
            if ((input < 0 && localColl <= 0) || (input > 0 && localColl >= 0) || input == 0)
            {
                excavatorControl.boomInput = IsOn() && enabled && !isBlocked ? input : 0;
            }
            else
            {
                // Aguilon resolution stops the push outright; without it, the push resumes
                // gradually through the compression ramp.
                if(IsAguilonModeResolve())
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
            float localColl;
            // With a level cylinder, arm collisions are measured along the swing transform's local
            // z rather than the arm transform's local y.
            if(settings.usesLevelCylinder)
            {
                localColl = RoundToZero(jointsDirections[0].InverseTransformDirection(collisionDirection)).z;
            }else
            {
                localColl = RoundToZero(jointsDirections[2].InverseTransformDirection(collisionDirection)).y;
            }

            if ((input < 0 && localColl <= 0) || (input > 0 && localColl >= 0) || input == 0 )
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

        public void SetRearBucketInput(float input)
        {
            input *= _speedRate;
            AguilonActivatedInBucket = false;
            Vector3 localColl = RoundToZero(jointsDirections[3].transform.InverseTransformDirection(collisionDirection));
            // Negative input needs both local y and z at or below zero, while positive input
            // checks only y. Example: with y -0.3 and z 0.5, input -0.2 is refused, and input 0.2
            // is also refused because y is negative.
            if ((input < 0 && localColl.y <= 0 && localColl.z <= 0) || (input > 0 && localColl.y >= 0) || input == 0)
            {
                excavatorControl.rearBucketInput = IsOn() && enabled && !isBlocked ? input : 0;
            }
            else
            {
                if(IsAguilonModeResolve())
                {
                    excavatorControl.rearBucketInput = 0;
                }
                else 
                {
                    excavatorControl.rearBucketInput = IsOn() && enabled && !isBlocked ? input * HydraulicCompresionFactor(input, 2) : 0;
                }
                AguilonActivatedInBucket = true;
            }
        }

        public void SetFrontBucketInput(float input)
        {
            input *= _speedRate;
            // The front bucket skips collision checks entirely; CanBucketBeOpened adds the tracks
            // condition to the usual gates.
            excavatorControl.frontBucketInput = IsOn() && enabled && CanBucketBeOpened() && !isBlocked ? input : 0;
        }

        public void SetAguilonMode(bool _enable)
        {
            AguilonMode = _enable;
        }

        /// <summary>
        /// Multiplies every registered rate. Example: identities at 0.9 and 0.5 give 0.45, and a
        /// later 1.0 for the 0.5 entry raises the total to 0.9.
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
        /// These return the gated, scaled value last written, not the operator's raw input.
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

        public float GetRearBucketInput()
        {
            return excavatorControl.rearBucketInput;
        }

        public float GetFrontBucketInput()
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

        public float FrontBucketPosition
        {
            get
            {
                return excavatorControl.frontBucketPosition;
            }
        }

        public float RearBucketPosition
        {
            get
            {
                return excavatorControl.rearBucketPosition;
            }
        }

        public float SwingPosition
        {
            get
            {
                return excavatorControl.swingPosition;
            }
        }

        /// <summary>
        /// A positive front bucket input reads as the open pedal; zero or negative input reads 0.
        /// </summary>
        public float GetOpenBucketPedal()
        {
            float bucketInput = 0;
            if (excavatorControl.frontBucketInput > 0)
            {
                bucketInput = excavatorControl.frontBucketInput;
            }
            return bucketInput;
        }

        /// <summary>
        /// Negative input is reported as a positive magnitude: -0.6 gives 0.6.
        /// </summary>
        public float GetCloseBucketPedal()
        {
            float bucketInput = 0;
            if (excavatorControl.frontBucketInput < 0)
            {
                bucketInput = Mathf.Abs(excavatorControl.frontBucketInput);
            }
            return bucketInput;
        }

        public Quaternion SwingLocalRotation { get { return excavatorControl.swingJoint.transform.localRotation; } }

        public Quaternion BoomLocalRotation { get { return excavatorControl.boomJoint.transform.localRotation; } }

        public Quaternion ArmLocalRotation { get { return excavatorControl.armJoint.transform.localRotation; } }

        public Quaternion FrontBucketLocalRotation { get { return excavatorControl.frontBucketJoint.transform.localRotation; } }

        public Quaternion RearBucketLocalRotation { get { return excavatorControl.rearBucketJoint.transform.localRotation; } }

        /// <summary>
        /// Moving means |input| ≥ 0.05 or a push held against an obstacle; IsBucketMoving checks
        /// the rear bucket.
        /// </summary>
        public bool IsBoomMoving()
        {
            return Math.Abs(excavatorControl.boomInput) >= 0.05f || AguilonActivatedInBoom;
        }

        public bool IsArmMoving()
        {
            return Math.Abs(excavatorControl.armInput) >= 0.05f || AguilonActivatedInArm;
        }

        public bool IsSwingMoving()
        {
            return Math.Abs(excavatorControl.swingInput) >= 0.05f || AguilonActivatedInSwing;
        }

        public bool IsBucketMoving()
        {
            return Math.Abs(excavatorControl.rearBucketInput) >= 0.05f || AguilonActivatedInBucket;
        }

        /// <summary>
        /// True for front bucket input of magnitude 0.05 or more, whether positive or negative.
        /// </summary>
        public bool IsBucketOpening()
        {
            return Math.Abs(excavatorControl.frontBucketInput) >= 0.05f;
        }

        /// <summary>
        /// Returns true if Aguilon will be resolved
        /// </summary>
        private bool IsAguilonModeResolve()
        {
            // A true settings flag makes the runtime toggle irrelevant.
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
		private float initialRearBucketGravityFactor;
        private float initialFrontBucketGravityFactor;
        /// <summary>
        /// Runs only on a state change. On contact, all five input gravities become 100 and the
        /// three compression slots reset; on release, the values stored by SetVehicle come back.
        /// </summary>
        private void CollisionFriction(bool enable)
        {
            if (isColliding != enable)
            {
                excavatorControl.swingInputGravity = enable ? 100 : initialSwingGravityFactor;
                excavatorControl.armInputGravity = enable ? 100 : initialArmGravityFactor;
                excavatorControl.boomInputGravity = enable ? 100 : initialBoomGravityFactor;
                excavatorControl.rearBucketInputGravity = enable ? 100 : initialRearBucketGravityFactor;
                excavatorControl.frontBucketInputGravity = enable ? 100 : initialFrontBucketGravityFactor;

                if (enable)
                {
                    for (int i = 0; i < hydraulicsCompressionsInJoints.Length; i++)
                    {
                        hydraulicsCompressionsInJoints[i] = 0;
                    }
                }

                isColliding = enable;
            }
        }

        /// <summary>
        /// Treats magnitudes of 0.1 or less as zero: 0.1 gives 0, and 0.11 stays.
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
        /// Builds push strength while a blocked input is held. An input with |input| ≥ 0.1 adds
        /// |input|·deltaTime to the slot, clamped to [0,1], and the squared slot is returned;
        /// lighter input resets the slot. Example: input 1.0 at deltaTime 0.05 gives slots 0.05,
        /// 0.1, 0.15 and factors 0.0025, 0.01, 0.0225.
        /// </summary>
        private float HydraulicCompresionFactor(float input, int id)
        {
            input = Mathf.Abs(input);
            if (input < 0.1f)
            {
                hydraulicsCompressionsInJoints[id] = 0;
            }
            else
            {
                hydraulicsCompressionsInJoints[id] = Mathf.Clamp01(hydraulicsCompressionsInJoints[id] + (input * Time.deltaTime));
            }
            return Mathf.Pow(hydraulicsCompressionsInJoints[id],2);
        }

        /// <summary>
        /// Opening is allowed when the setting is off, or when it is on and the tracks report no
        /// movement.
        /// </summary>
        private bool CanBucketBeOpened()
        {
            return !settings.areTracksBlockingBucketOpening || !tracks.AreTracksMoving();
        }

        private CollisionChecker[] collisionCheckers;
        /// <summary>
        /// Nonzero checker directions are averaged and normalized; with none, the vector stays zero
        /// and friction is turned off. Example: a single checker at (0,0,-2) yields (0,0,-1).
        /// </summary>
        private void OnCollision()
        {
            collisionDirection = Vector3.zero;
            int numberOfCollisions = 0;

            for(int i =0; i < collisionCheckers.Length; i++)
            {
                if(collisionCheckers[i].CollisionDirection != Vector3.zero)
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
        /// Blockers act as a set: a repeated add or a missing remove changes nothing, and blocking
        /// lasts until the last blocker is removed.
        /// </summary>
        public void SetBlocked(object blocker, bool blocked)
        {
            if (blocked)
            {
                if (!blockersList.Contains(blocker))
                {
                    blockersList.Add(blocker);
                }
            }
            else
            {
                if (blockersList.Contains(blocker))
                {
                    blockersList.Remove(blocker);
                }
            }

            if (isBlocked != (blockersList.Count > 0))
            {
                isBlocked = blockersList.Count > 0;
            }
        }
    }
}
