// Unity's part, which can't run here: builds a vehicle as a loaded scene holds it. The example
// and the tests build their vehicles with it.
using System;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using VehiclePhysics.Specialized;

public static class Scene
{
    public const float InputGravity = 3;

    /// <summary>
    /// The vehicle's object with the VehiclePhysics vehicle under it; with excavator settings, the
    /// arm's control, joints and a collider; the parts that addParts adds (it gets the vehicle's
    /// object and the VehiclePhysics vehicle's); then the Vehicle, whose Awake runs when the
    /// object turns active, as in a loaded scene. The key stays Off.
    /// </summary>
    public static Vehicle Build(ExcavatorSettings settings, bool hasWheelLoader = false, Action<GameObject, GameObject> addParts = null)
    {
        GameObject root = new GameObject("vehicle");
        GameObject physics = Child(root, "vehicle physics");
        VehicleBase vehicleBase = physics.AddComponent<VehicleBase>();
        vehicleBase.engineIdleRpm = 800;
        vehicleBase.engineMaxRpm = 2200;
        vehicleBase.engineRpm = 1500;
        if (settings != null)
        {
            ExcavatorLoaderControl control = physics.AddComponent<ExcavatorLoaderControl>();
            VPPIntegration integration = physics.AddComponent<VPPIntegration>();
            foreach (string joint in new[] { "swing", "boom", "arm", "bucket" })
            {
                integration.miscellaneousTransforms.Add(Child(physics, joint).transform);
            }
            control.swingJoint = integration.miscellaneousTransforms[0];
            control.boomJoint = integration.miscellaneousTransforms[1];
            control.armJoint = integration.miscellaneousTransforms[2];
            control.rearBucketJoint = control.frontBucketJoint = integration.miscellaneousTransforms[3];
            control.swingInputGravity = control.boomInputGravity = control.armInputGravity = InputGravity;
            control.rearBucketInputGravity = control.frontBucketInputGravity = InputGravity;
            Child(physics, "shovel collider").AddComponent<CollisionChecker>();
        }
        addParts?.Invoke(root, physics);

        root.SetActive(false);
        Vehicle vehicle = root.AddComponent<Vehicle>();
        vehicle.excavatorSettings = settings;
        vehicle.hasWheelLoader = hasWheelLoader;
        root.SetActive(true);
        return vehicle;
    }

    public static GameObject Child(GameObject parent, string name, float z = 0)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        child.transform.position = new Vector3(0, 0, z);
        return child;
    }

    public static void TurnKey(Vehicle vehicle, IgnitionController.IgnitionStatus status = IgnitionController.IgnitionStatus.On)
    {
        vehicle.GetInteriorComponent<IIgnitionController>().SetStatus(status);
    }
}
