/*
 * Arm builds a vehicle with either arm's settings, adjusted by set, and turns its key On. Collide
 * hands the shovel collider's CollisionChecker one contact normal through SendMessage, as the
 * engine would during contact. Most tests that collide set Time.deltaTime first; because it is a
 * static field, that value stays for any later test.
 */
using System;
using UnityEngine;
using VehicleDynamics;
using VehiclePhysics.Specialized;
using Xunit;

/// <summary>
/// The rules the interior components rest on. The arms' rules run on both arms (backhoe false
/// and true).
/// </summary>
public class RuleTests
{
    static Vehicle Arm(bool backhoe, Action<ExcavatorSettings> set = null)
    {
        // The cast gives both branches of the conditional one common type.
        Vehicle vehicle = Scene.Build(backhoe ? (ExcavatorSettings)Tests.Settings<ExcavatorBackhoeSettings>(set) : Tests.Settings<ExcavatorLoaderSettings>(set));
        Scene.TurnKey(vehicle);
        return vehicle;
    }

    static void Collide(Vehicle vehicle, Vector3 normal)
    {
        // With one contact, the mean that CollisionChecker computes is this normal itself;
        // SendMessage reaches the private handler by reflection.
        vehicle.VehicleBase.GetComponentInChildren<CollisionChecker>().SendMessage("OnCollisionStay", new Collision { contacts = new[] { new ContactPoint { normal = normal } } });
    }

    [Theory, InlineData(false), InlineData(true)]
    public void AJointMovingIntoACollisionIsHeldOrCreepsAndMovingAwayPasses(bool backhoe)
    {
        Vehicle vehicle = Arm(backhoe);
        IExcavator arm = vehicle.GetInteriorComponent<IExcavator>();
        Time.deltaTime = 0.5f;
        Collide(vehicle, new Vector3(1, -1, 0));
        // Contact alone is expected to raise the boom's input gravity from 3 to 100.
        Assert.Equal(100, Tests.Control(vehicle).boomInputGravity);

        // Against normal (1, -1, 0), swing -1 is expected to be held at 0 and boom 1 to pass 0.25
        // on the first call and 1 on the next, while boom -1 passes whole.
        arm.SetSwingInput(-1);
        Assert.Equal(0, arm.GetSwingInput());
        arm.SetBoomInput(1);
        Assert.Equal(0.25f, arm.GetBoomInput());
        arm.SetBoomInput(1);
        Assert.Equal(1, arm.GetBoomInput());
        arm.SetBoomInput(-1);
        Assert.Equal(-1, arm.GetBoomInput());
        // With aguilon mode on, boom 1 is expected to be held at 0 while IsBoomMoving still
        // reports true.
        arm.SetAguilonMode(true);
        arm.SetBoomInput(1);
        Assert.Equal(0, arm.GetBoomInput());
        Assert.True(arm.IsBoomMoving());

        // When contact ends the direction becomes zero, so boom 1 passes whole and the input
        // gravity returns to Scene.InputGravity.
        vehicle.VehicleBase.GetComponentInChildren<CollisionChecker>().SendMessage("OnCollisionExit", new Collision());
        arm.SetBoomInput(1);
        Assert.Equal(1, arm.GetBoomInput());
        Assert.Equal(Scene.InputGravity, Tests.Control(vehicle).boomInputGravity);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void AguilonModeAlwaysActiveHoldsTheJointWithoutTheToggle(bool backhoe)
    {
        // The settings alone turn aguilon mode on, so arm 1 against normal (0, -1, 0) is expected
        // to be held without SetAguilonMode.
        Vehicle vehicle = Arm(backhoe, s => s.isAguilonModeAlwaysActive = true);
        IExcavator arm = vehicle.GetInteriorComponent<IExcavator>();
        Time.deltaTime = 0.5f;
        Collide(vehicle, new Vector3(0, -1, 0));

        arm.SetArmInput(1);

        Assert.Equal(0, arm.GetArmInput());
    }

    [Theory, InlineData(false), InlineData(true)]
    public void SpeedRatesOfDifferentIdentitiesMultiplyAndTheSameIdentityReplaces(bool backhoe)
    {
        IExcavator arm = Arm(backhoe).GetInteriorComponent<IExcavator>();
        object pedal = new object();

        // Rates under different identities multiply, 0.5 × 0.5 = 0.25; setting pedal's rate to 1
        // replaces its 0.5, leaving 0.5.
        arm.SetSpeedRate(pedal, 0.5f);
        arm.SetSpeedRate(this, 0.5f);
        arm.SetSwingInput(1);
        Assert.Equal(0.25f, arm.GetSwingInput());

        arm.SetSpeedRate(pedal, 1);
        arm.SetSwingInput(1);
        Assert.Equal(0.5f, arm.GetSwingInput());
    }

    [Theory, InlineData(false), InlineData(true)]
    public void AnArmMovesOnlyUnblockedEnabledAndWithTheEngineWorking(bool backhoe)
    {
        Vehicle vehicle = Arm(backhoe);
        IExcavator arm = vehicle.GetInteriorComponent<IExcavator>();
        object other = new object();

        // Blocker other still holds after this is released, so boom 1 is expected as 0 until other
        // is released too.
        arm.SetBlocked(this, true);
        arm.SetBlocked(other, true);
        arm.SetBlocked(this, false);
        arm.SetBoomInput(1);
        Assert.Equal(0, arm.GetBoomInput());
        arm.SetBlocked(other, false);
        arm.SetBoomInput(1);
        Assert.Equal(1, arm.GetBoomInput());

        // Disabling the arm, and then turning the key Off, are each expected to drop the boom
        // input to 0.
        arm.Enabled = false;
        arm.SetBoomInput(1);
        Assert.Equal(0, arm.GetBoomInput());
        arm.Enabled = true;
        Scene.TurnKey(vehicle, IgnitionController.IgnitionStatus.Off);
        arm.SetBoomInput(1);
        Assert.Equal(0, arm.GetBoomInput());

        // With the key still Off and normal (0, 1, 0), boom, arm and bucket moves are each
        // expected to pass 0; the sum covers the backhoe's front bucket field and the loader's
        // rear one.
        Time.deltaTime = 0.5f;
        Collide(vehicle, new Vector3(0, 1, 0));
        arm.SetBoomInput(-1);
        arm.SetArmInput(-1);
        if (backhoe) ((IExcavatorBackhoe)arm).SetBucketInput(1); else ((IExcavatorLoader)arm).SetRearBucketInput(-1);
        Assert.Equal(0, arm.GetBoomInput());
        Assert.Equal(0, arm.GetArmInput());
        Assert.Equal(0, Tests.Control(vehicle).frontBucketInput + Tests.Control(vehicle).rearBucketInput);
    }

    [Theory, InlineData(false), InlineData(true)]
    public void TheLevelCylinderSetsAutoLevelingAndGatesTheArmOnTheSwingJointsZ(bool usesLevelCylinder)
    {
        // Only loader settings have usesLevelCylinder, so the test uses the front shovel and the
        // cast. Against normal (0, 0, -1), arm 1 is expected to be held only with the level
        // cylinder, which also sets autoLeveling.
        Vehicle vehicle = Arm(false, s => ((ExcavatorLoaderSettings)s).usesLevelCylinder = usesLevelCylinder);
        IExcavatorLoader loader = vehicle.GetInteriorComponent<IExcavatorLoader>();
        loader.SetAguilonMode(true);
        Collide(vehicle, new Vector3(0, 0, -1));

        loader.SetArmInput(1);

        Assert.Equal(usesLevelCylinder, Tests.Control(vehicle).autoLeveling);
        Assert.Equal(usesLevelCylinder ? 0 : 1, loader.GetArmInput());
    }

    [Theory, InlineData(false), InlineData(true)]
    public void MovingTracksKeepTheFrontBucketDoorShutOnlyWhenTheSettingsSaySo(bool areTracksBlockingBucketOpening)
    {
        Vehicle vehicle = Arm(false, s => ((ExcavatorLoaderSettings)s).areTracksBlockingBucketOpening = areTracksBlockingBucketOpening);
        IExcavatorLoader loader = vehicle.GetInteriorComponent<IExcavatorLoader>();
        // Speed -1 counts as moving tracks, so a front bucket input of 0.5 is expected as open
        // pedal 0 only when the settings let tracks block opening.
        vehicle.VehicleBase.speed = -1;

        loader.SetFrontBucketInput(0.5f);

        Assert.Equal(areTracksBlockingBucketOpening ? 0 : 0.5f, loader.GetOpenBucketPedal());
        Assert.Equal(0, loader.GetCloseBucketPedal());
    }

    [Fact]
    public void BackhoeLoaderNeedsBothArmsIgnoresItsOwnSeatAndAnchorsTheCargoAtTheSeatsEnd()
    {
        // Backhoe settings without the wheel loader flag give no backhoe loader.
        Assert.Null(Scene.Build(Tests.Settings<ExcavatorBackhoeSettings>()).GetInteriorComponent<IBackhoeLoader>());
        Vehicle vehicle = Tests.BackhoeLoader();
        IBackhoeLoader backhoeLoader = vehicle.GetInteriorComponent<IBackhoeLoader>();
        CargoManager cargo = vehicle.GetComponentInChildren<CargoManager>();

        // Setting the seat it already has is expected to do nothing, leaving the cargo unanchored.
        backhoeLoader.SetSeatPosition(BackhoeLoader.SeatPositionType.front);
        Assert.Null(cargo.CargoAnchor);

        // Back then front is expected to re-enable the wheel loader arm, disable the backhoe and
        // anchor the cargo at z 2.
        backhoeLoader.SetSeatPosition(BackhoeLoader.SeatPositionType.back);
        backhoeLoader.SetSeatPosition(BackhoeLoader.SeatPositionType.front);
        Assert.True(vehicle.GetInteriorComponent<IWheelLoader>().ArmEnabled);
        Assert.False(vehicle.GetInteriorComponent<IExcavatorBackhoe>().Enabled);
        Assert.Equal("front anchor", cargo.CargoAnchor.gameObject.name);
    }

    [Fact]
    public void DumperNeedsADumperControlAndGivesNoInputWithTheEngineOff()
    {
        // With no DumperControl under the vehicle, there is no IDumper.
        Assert.Null(Scene.Build(null).GetInteriorComponent<IDumper>());
        DumperControl control = null;
        Vehicle vehicle = Scene.Build(null, false, (root, physics) => control = physics.AddComponent<DumperControl>());

        // The key is never turned, so the dump input is expected to stay 0.
        vehicle.GetInteriorComponent<IDumper>().SetDumpInput(1);

        Assert.Equal(0, control.input);
    }

    [Fact]
    public void WrongIgnitionIgnoresCallsWhileOffAndIgnitionBlockHoldsTheKeyUntilLifted()
    {
        Vehicle wrong = Scene.Build(Tests.Settings<ExcavatorLoaderSettings>());
        IExcavatorIgnitionBlock wrongIgnition = wrong.GetInteriorComponent<IExcavatorIgnitionBlock>();
        // With the default block type, blocking while the key is Off is expected to have no
        // effect, and blocking then lifting after the key turns leaves the tracks free and the
        // boom input whole.
        wrongIgnition.SetBlocked(true);
        Assert.False(wrong.VehicleBase.tracksBlocked);
        Scene.TurnKey(wrong);
        wrongIgnition.SetBlocked(true);
        wrongIgnition.SetBlocked(false);
        wrong.GetInteriorComponent<IExcavator>().SetBoomInput(1);
        Assert.False(wrong.VehicleBase.tracksBlocked);
        Assert.Equal(1, Tests.Control(wrong).boomInput);

        Vehicle blocked = Scene.Build(Tests.Settings<ExcavatorLoaderSettings>(s => s.blockType = ExcavatorIgnitionBlock.BlockType.IgnitionBlock));
        IExcavatorIgnitionBlock ignitionBlock = blocked.GetInteriorComponent<IExcavatorIgnitionBlock>();
        // With the IgnitionBlock type, a block lifted before the key turns lets the ignition go
        // On.
        ignitionBlock.SetBlocked(true);
        ignitionBlock.SetBlocked(false);
        Scene.TurnKey(blocked);
        Assert.Equal(IgnitionController.IgnitionStatus.On, blocked.GetInteriorComponent<IIgnitionController>().Status);
    }
}
