using System;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics.Specialized;

/// <summary>
/// What the tests' vehicles share beyond the example's Scene.
/// </summary>
static class Tests
{
    public static T Settings<T>(Action<T> set = null) where T : ExcavatorSettings, new()
    {
        T settings = ScriptableObject.CreateInstance<T>();
        set?.Invoke(settings);
        return settings;
    }

    public static ExcavatorLoaderControl Control(Vehicle vehicle)
    {
        return vehicle.VehicleBase.GetComponent<ExcavatorLoaderControl>();
    }

    /// <summary>
    /// A backhoe with a wheel loader, a cargo manager, and a back anchor before a front one, so
    /// that only sorting by z finds which is which.
    /// </summary>
    public static Vehicle BackhoeLoader()
    {
        return Scene.Build(Settings<ExcavatorBackhoeSettings>(), true, (root, physics) =>
        {
            Scene.Child(root, "cargo").AddComponent<CargoManager>();
            Scene.Child(root, "back anchor", -2).AddComponent<CargoAnchorSwitcher>();
            Scene.Child(root, "front anchor", 2).AddComponent<CargoAnchorSwitcher>();
        });
    }
}
