// Plays Unity's part, which can't run here: it holds three vehicles as a scene would, wakes
// each Vehicle, sets what the engine and VehiclePhysics would compute, turns each key On and
// gives each vehicle one input. What it prints is computed by the module.
using System;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics.Specialized;

static class Program
{
    static void Main()
    {
        // Frame length in seconds, set before any input as the engine would set it each frame.
        Time.deltaTime = 0.02f;

        Vehicle excavator = Scene.Build(ScriptableObject.CreateInstance<ExcavatorLoaderSettings>());
        // The key must be On before the input, because with the ignition Off the arm passes no
        // input.
        Scene.TurnKey(excavator);
        IExcavatorLoader loader = excavator.GetInteriorComponent<IExcavatorLoader>();
        loader.SetBoomInput(0.6f);
        Console.WriteLine("front-shovel excavator: boom input 0.6 -> control boomInput {0}, boom moving {1}",
            excavator.VehicleBase.GetComponent<ExcavatorLoaderControl>().boomInput, loader.IsBoomMoving());

        // Backhoe settings plus the wheel loader flag give both arms, which a backhoe loader
        // needs; the parts exist before the vehicle wakes, so Awake runs with them present.
        Vehicle backhoeLoader = Scene.Build(ScriptableObject.CreateInstance<ExcavatorBackhoeSettings>(), true, (root, physics) =>
        {
            Scene.Child(root, "cargo").AddComponent<CargoManager>();
            // The anchors sit at z 2 and -2, and turning the seat back is expected to anchor the
            // cargo to the one at -2.
            Scene.Child(root, "front anchor", 2).AddComponent<CargoAnchorSwitcher>();
            Scene.Child(root, "back anchor", -2).AddComponent<CargoAnchorSwitcher>();
            Scene.Child(root, "grill").AddComponent<GrillDryControl>();
        });
        Scene.TurnKey(backhoeLoader);
        backhoeLoader.GetInteriorComponent<IBackhoeLoader>().SetSeatPosition(BackhoeLoader.SeatPositionType.back);
        // The backhoe bucket input is expected to reach the control negated, as -0.5.
        backhoeLoader.GetInteriorComponent<IExcavatorBackhoe>().SetBucketInput(0.5f);
        Console.WriteLine("backhoe loader: seat {0}, wheel loader arm enabled {1}, cargo anchored to {2}, bucket input 0.5 -> control frontBucketInput {3}",
            backhoeLoader.GetInteriorComponent<IBackhoeLoader>().SeatPosition, backhoeLoader.GetInteriorComponent<IWheelLoader>().ArmEnabled,
            backhoeLoader.GetComponentInChildren<CargoManager>().CargoAnchor.gameObject.name,
            backhoeLoader.VehicleBase.GetComponent<ExcavatorLoaderControl>().frontBucketInput);

        // No excavator settings means no arm; the DumperControl added here is what gives the
        // vehicle an IDumper.
        Vehicle dumper = Scene.Build(null, false, (root, physics) => physics.AddComponent<DumperControl>().rate = 2);
        Scene.TurnKey(dumper);
        dumper.GetInteriorComponent<IDumper>().SetDumpInput(1);
        DumperControl dumperControl = dumper.VehicleBase.GetComponent<DumperControl>();
        // An engine rpm of 1500 lies halfway between the idle 800 and maximum 2200 that
        // Scene.Build sets.
        Console.WriteLine("dumper: dump input 1 at {0} rpm -> control input {1}, rate {2:0.###} (2 at idle)",
            dumper.VehicleBase.engineRpm, dumperControl.input, dumperControl.rate);
    }
}
