using System;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics;
using VehiclePhysics.Specialized;

/// <summary>
/// Builds a vehicle as a Unity scene holds it: the VehiclePhysics vehicle and the parts under the
/// vehicle's object (addParts gets it and the VehiclePhysics vehicle's), the Vehicle added last so
/// that its Awake runs.
/// </summary>
static class Scene
{
    public const float Gravity = 3;

    public static Vehicle Build(ExcavatorSettings settings, bool hasWheelLoader = false, Action<GameObject, GameObject> addParts = null)
    {
        GameObject root = new GameObject("vehicle");
        GameObject physics = Child(root, "vehicle physics");
        VehicleBase vehicleBase = physics.AddComponent<VehicleBase>();
        vehicleBase.engineIdleRpm = 1000;
        vehicleBase.engineMaxRpm = 2000;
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
            control.swingInputGravity = control.boomInputGravity = control.armInputGravity = Gravity;
            control.rearBucketInputGravity = control.frontBucketInputGravity = Gravity;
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

    public static GameObject Child(GameObject parent, string name)
    {
        GameObject child = new GameObject(name);
        child.transform.SetParent(parent.transform);
        return child;
    }

    public static T Settings<T>(Action<T> set = null) where T : ExcavatorSettings, new()
    {
        T settings = ScriptableObject.CreateInstance<T>();
        set?.Invoke(settings);
        return settings;
    }

    public static void TurnKey(Vehicle vehicle, IgnitionController.IgnitionStatus status = IgnitionController.IgnitionStatus.On)
    {
        vehicle.GetInteriorComponent<IIgnitionController>().SetStatus(status);
    }

    public static ExcavatorLoaderControl Control(Vehicle vehicle)
    {
        return vehicle.VehicleBase.GetComponent<ExcavatorLoaderControl>();
    }
}
