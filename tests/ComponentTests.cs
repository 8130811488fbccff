/*
 * Each test builds its vehicle with Scene.Build, adding any parts before the vehicle wakes. Most
 * turn the key On before giving input, because the arms and the dumper are expected to pass
 * nothing with the ignition Off. Results are read from the ExcavatorLoaderControl or DumperControl
 * fields that the components write, or back through the interfaces.
 */
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics.Specialized;
using Xunit;

/// <summary>
/// One test per interior component, each through a vehicle that Vehicle's Awake has put together.
/// </summary>
public class ComponentTests
{
    [Fact]
    public void FrontShovelArmDrivesTheControlWhileTheEngineWorks()
    {
        Vehicle vehicle = Scene.Build(Tests.Settings<ExcavatorLoaderSettings>());
        Scene.TurnKey(vehicle);
        IExcavatorLoader loader = vehicle.GetInteriorComponent<IExcavatorLoader>();
        ExcavatorLoaderControl control = Tests.Control(vehicle);
        // These are set by hand where VehiclePhysics would compute them, so the read-back
        // properties can be checked against them.
        control.boomPosition = 0.3f;
        control.swingJoint.localRotation = new Quaternion { w = 1 };

        // With rate 0.5 under this identity, a boom input of 0.8 is expected on the control as 0.8
        // × 0.5 = 0.4, and a front bucket input of -1 as a close pedal of 0.5.
        loader.SetSpeedRate(this, 0.5f);
        loader.SetBoomInput(0.8f);
        loader.SetFrontBucketInput(-1);

        Assert.Equal(0.4f, control.boomInput);
        Assert.True(loader.IsBoomMoving());
        Assert.Equal(0.5f, loader.GetCloseBucketPedal());
        Assert.Equal(0.3f, loader.BoomPosition);
        Assert.Equal(1, loader.SwingLocalRotation.w);
    }

    [Fact]
    public void BackhoeArmNegatesTheBucketInput()
    {
        Vehicle vehicle = Scene.Build(Tests.Settings<ExcavatorBackhoeSettings>());
        Scene.TurnKey(vehicle);
        IExcavatorBackhoe backhoe = vehicle.GetInteriorComponent<IExcavatorBackhoe>();

        // The bucket input is expected negated into frontBucketInput, while the arm input passes
        // unchanged.
        backhoe.SetBucketInput(0.5f);
        backhoe.SetArmInput(0.5f);

        Assert.Equal(-0.5f, Tests.Control(vehicle).frontBucketInput);
        Assert.Equal(0.5f, Tests.Control(vehicle).armInput);
    }

    [Fact]
    public void BackhoeLoaderSeatBackEnablesTheBackhoeAndMovesTheCargo()
    {
        Vehicle vehicle = Tests.BackhoeLoader();
        Scene.TurnKey(vehicle);

        // Turning the seat back is expected to disable the wheel loader arm, let the backhoe boom
        // pass 1 and anchor the cargo at z -2.
        vehicle.GetInteriorComponent<IBackhoeLoader>().SetSeatPosition(BackhoeLoader.SeatPositionType.back);
        vehicle.GetInteriorComponent<IExcavatorBackhoe>().SetBoomInput(1);

        Assert.False(vehicle.GetInteriorComponent<IWheelLoader>().ArmEnabled);
        Assert.Equal(1, Tests.Control(vehicle).boomInput);
        Assert.Equal("back anchor", vehicle.GetComponentInChildren<CargoManager>().CargoAnchor.gameObject.name);
    }

    [Fact]
    public void DumperTipsAtARateScaledByTheEngineRpm()
    {
        DumperControl control = null;
        Vehicle vehicle = Scene.Build(null, false, (root, physics) =>
        {
            control = physics.AddComponent<DumperControl>();
            control.rate = 2;
        });
        Scene.TurnKey(vehicle);

        // Rpm 1500 is halfway between idle 800 and max 2200; rate 2 is expected as 2.4 to four
        // places, and the input unchanged.
        vehicle.GetInteriorComponent<IDumper>().SetDumpInput(0.7f);

        Assert.Equal(2.4f, control.rate, 4);
        Assert.Equal(0.7f, control.input);
    }

    [Fact]
    public void IgnitionBlockKeepsTheKeyOffAndWrongIgnitionBlocksTracksAndArm()
    {
        Vehicle blocked = Scene.Build(Tests.Settings<ExcavatorLoaderSettings>(s => s.blockType = ExcavatorIgnitionBlock.BlockType.IgnitionBlock));
        // Blocked before the key turns, so the key is expected to stay Off.
        blocked.GetInteriorComponent<IExcavatorIgnitionBlock>().SetBlocked(true);
        Scene.TurnKey(blocked);
        Assert.Equal(IgnitionController.IgnitionStatus.Off, blocked.GetInteriorComponent<IIgnitionController>().Status);

        Vehicle wrong = Scene.Build(Tests.Settings<ExcavatorLoaderSettings>());
        Scene.TurnKey(wrong);
        // With the default block type and the key already On, blocking is expected to block the
        // tracks and drop the boom input to 0.
        wrong.GetInteriorComponent<IExcavatorIgnitionBlock>().SetBlocked(true);
        wrong.GetInteriorComponent<IExcavator>().SetBoomInput(1);
        Assert.True(wrong.VehicleBase.tracksBlocked);
        Assert.Equal(0, Tests.Control(wrong).boomInput);
    }

    [Fact]
    public void GrillDryerKeepsTheDryingFlag()
    {
        Vehicle vehicle = Scene.Build(null, false, (root, physics) => Scene.Child(root, "grill").AddComponent<GrillDryControl>());

        // The key is never turned, so the dryer flag is expected to set with the ignition Off.
        vehicle.GetInteriorComponent<IGrillDryControl>().SetDryer(true);

        Assert.True(vehicle.GetComponentInChildren<GrillDryControl>().GrillsAreDrying());
    }
}
