/*
 * Swing, boom and arm inputs are set here and read back as they were passed on, after speed rates,
 * blocks and collisions. Several callers can act at once, because speed rates are keyed by an
 * identity object and blocks by a blocker object.
 */
using UnityEngine;

namespace VehicleDynamics
{
    /// <summary>
    /// What the front-shovel and the backhoe arms share.
    /// </summary>
    public interface IExcavator
    {
        bool AguilonMode { get; }
        bool Enabled { get; set; }
        float BoomPosition { get; }
        float ArmPosition { get; }
        float SwingPosition { get; }
        Quaternion SwingLocalRotation { get; }
        Quaternion BoomLocalRotation { get; }
        Quaternion ArmLocalRotation { get; }

        void SetSwingInput(float input);
        void SetBoomInput(float input);
        void SetArmInput(float input);
        void SetAguilonMode(bool _enable);
        void SetSpeedRate(object identity, float rate);
        void SetBlocked(object blocker, bool blocked);
        float GetSwingInput();
        float GetBoomInput();
        float GetArmInput();
        bool IsBoomMoving();
        bool IsArmMoving();
        bool IsSwingMoving();
        bool IsBucketMoving();
    }
}
