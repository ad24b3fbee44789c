/*
 * Drives the rig scene through the Play harness and checks MAD_CamRig's target fields, transforms,
 * console output and static events after each batch of simulated input. Each test calls Play.Load
 * first, so every test starts from a freshly loaded scene. The static events are not part of the
 * scene, so handlers are removed in finally blocks. Commands are read when frames run, so most
 * steps end with a frames command before the assertions read state.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class RigTests
{
    /// <summary>
    /// Looked up again on every read, so it refers to the rig in whichever scene the last Play.Load
    /// built.
    /// </summary>
    static MAD_CamRig Rig { get { return Play.Get<MAD_CamRig>("CamRig"); } }

    /// <summary>
    /// Inclusive range check for floats that settle by interpolation or rounding; the default
    /// tolerance is 0.01.
    /// </summary>
    static void Near(float expected, float actual, float tolerance = 0.01f)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    /// <summary>A left drag from the screen's centre by (dx, dy) pixels.</summary>
    static string[] Drag(int dx, int dy)
    {
        // A frame runs between the press, the move and the release, so each of the three is seen
        // in a frame of its own.
        return new[] { "mouse 960 540", "frames 1", "left down", "frames 1", "mouse " + (960 + dx) + " " + (540 + dy), "frames 1", "left up", "frames 1" };
    }

    static string[] Click(string name)
    {
        // The final over - moves the pointer off the object, so later commands in the same test
        // don't act over it.
        return new[] { "over " + name, "left down", "frames 1", "left up", "frames 1", "over -" };
    }

    [Fact]
    public void R1_MouseDragOrbitsTheRigUntilInputIsDisabled()
    {
        Play.Load("rig");
        // A 192 px horizontal drag turns the left-right target by 50 degrees, and the -54 px
        // vertical part sets the up-down target to 0.75; 120 frames are then given for the
        // transform to reach those targets.
        Play.Run(Drag(192, -54));
        Near(50f, Rig.LeftRightTargetAngle);
        Near(0.75f, Rig.UpDownLerpTarget);
        Play.Run("frames 120");
        Near(50f, Rig.transform.eulerAngles.y, 0.1f);
        Near(67.5f, Rig.transform.eulerAngles.x, 0.1f);

        // While input is disabled the same drag leaves the target at 50; once input is enabled
        // again it adds another 50, giving 100.
        Play.Run("call CamRig MAD_CamRig.Input_Disable");
        Play.Run(Drag(192, 0));
        Near(50f, Rig.LeftRightTargetAngle);
        Play.Run("call CamRig MAD_CamRig.Input_Enable");
        Play.Run(Drag(192, 0));
        Near(100f, Rig.LeftRightTargetAngle);
    }

    [Fact]
    public void R2_WheelZoomsThroughMouseWheelExtensionWithinTheRange()
    {
        Play.Load("rig");
        // One wheel step of 120 brings the distance target to 0.3, and a -120 step takes it back
        // to 0.5; -360 would reach 1.1 but is capped at 1.
        Play.Run("frames 1", "scroll 120", "frames 60");
        Near(0.3f, Rig.DistanceLerpTarget);
        Near(-3.7f, Play.Get<Transform>("CamRig/Main Camera").localPosition.z, 0.05f);

        Play.Run("scroll -120", "frames 1");
        Near(0.5f, Rig.DistanceLerpTarget);
        Play.Run("scroll -360", "frames 1");
        Assert.Equal(1f, Rig.DistanceLerpTarget);
    }

    [Fact]
    public void R3_OneFingerOrbitsAndTwoFingersPinchWithRotationLocked()
    {
        Play.Load("rig");
        // A one-finger drag of 192 px orbits the same 50 degrees as the mouse drag in R1.
        Play.Run("frames 1", "touch 0 500 500", "frames 1", "touch 0 692 500", "frames 1", "touch 0 up", "frames 1");
        Near(50f, Rig.LeftRightTargetAngle);

        Play.Run("touch 0 500 500", "touch 1 700 500", "frames 1", "touch 0 300 500", "touch 1 900 500", "frames 1");
        // Spreading 200 px to 600 px of the screen's 1080 zooms in by 400 / 1080 * PinchMultiplier 0.5.
        Assert.True(Rig.PinchLocksRotation);
        // From 0.5 the spread takes off about 0.185, leaving 0.315, and the angle stays at 50
        // because the pinch locks rotation.
        Near(0.315f, Rig.DistanceLerpTarget);
        Near(50f, Rig.LeftRightTargetAngle);
        // Closing the fingers from 600 px to 20 px apart is a 580 px shrink: 580 / 1080 * 0.5 ≈
        // 0.2685, and 0.315 + 0.2685 gives the expected 0.583.
        Play.Run("touch 0 500 500", "touch 1 520 500", "frames 1");
        Near(0.583f, Rig.DistanceLerpTarget);
        // Lifting one finger ends the pinch and clears the rotation lock.
        Play.Run("touch 1 up", "frames 1");
        Assert.False(Rig.PinchLocksRotation);
    }

    [Fact]
    public void R4_FlightsByIndexNameAndButtonTextLockInputAndArrive()
    {
        Play.Load("rig");
        // Counters for the static events; the finally block unhooks them, so a failing assertion
        // cannot leave these handlers counting during later tests.
        int departed = 0, arrived = 0;
        MAD_CamRig.DepartEventHandler onDepart = unit => departed++;
        MAD_CamRig.ArrivedEventHandler onArrive = unit => arrived++;
        MAD_CamRig.DepartEvent += onDepart;
        MAD_CamRig.ArrivedEvent += onArrive;
        try
        {
            // The 120 frames let start-up settle before the flight begins; InputLocked holds for
            // the whole flight and is cleared on arrival.
            string output = Play.Run("frames 120", "call CamRig MAD_CamRig.LoadPosition 1", "frames 1");
            Assert.Contains("Starting Flight to Side (1)", output);
            Assert.True(Rig.InputLocked);
            output = Play.Run("frames 240");
            Assert.Contains("Arriving at: Side (1)", output);
            Assert.False(Rig.InputLocked);
            // Arrival applies the Side entry's stored angle, field of view, maximum distance and
            // height.
            Near(90f, Rig.LeftRightActual, 0.1f);
            Near(40f, Rig.FoVActual, 0.1f);
            Near(20f, Rig.maxDistance, 0.1f);
            Near(1f, Rig.transform.position.y, 0.01f);

            Play.Run("call CamRig MAD_CamRig.LoadPosition Car", "frames 2");
            Assert.Equal("Car", Rig.NowTarget.name);
            // Clicking a button whose text names a saved position flies there; a text that matches
            // no position prints a message and starts no flight.
            Assert.Contains("Arriving at: Front (0)", Play.Run(Click("Canvas/FrontButton").Concat(new[] { "frames 240" }).ToArray()));
            Assert.Contains("No Position found. Buttontext: Nowhere", Play.Run(Click("Canvas/NowhereButton")));
            // With no argument, LoadPosition looks for button text under the last clicked object,
            // so after a click on Car, which has none, it prints this message.
            Assert.Contains("Found no Button Text as a child of Car", Play.Run(Click("Car").Concat(new[] { "call CamRig MAD_CamRig.LoadPosition" }).ToArray()));
            // Index 9 is rejected, yet the same output also shows a flight starting to Front (0).
            output = Play.Run("call CamRig MAD_CamRig.LoadPosition Side", "frames 2", "call CamRig MAD_CamRig.LoadPosition 9");
            Assert.Contains("Invalid Cam Position Index.", output);
            Assert.Contains("Starting Flight to Front (0)", output);
            // Departures are Side, Car, Front, Side and the last Front, giving 5. Only Side and
            // the clicked Front get enough frames to arrive; the Car and Side flights are cut off
            // after two frames.
            Assert.Equal(5, departed);
            Assert.Equal(2, arrived);
        }
        finally
        {
            MAD_CamRig.DepartEvent -= onDepart;
            MAD_CamRig.ArrivedEvent -= onArrive;
        }
    }

    [Fact]
    public void R5_TheInterfaceMakesAButtonPerPositionThatFliesThere()
    {
        Play.Load("rig");
        Play.Run("frames 1");
        // One button is built per saved position, in list order.
        Assert.Equal(new[] { "Front", "Side", "Car" }, Play.Get<Transform>("Canvas/Panel").GetComponentsInChildren<Text>().Select(t => t.text));
        // The #3 clone is the Car button, so clicking it starts the flight to index 2.
        Assert.Contains("Starting Flight to Car (2)", Play.Run(Click("Canvas/Panel/PositionButton(Clone)#3")));
    }

    [Fact]
    public void R6_SaveToPositionListAddsOrOverwritesAndReorderListSwaps()
    {
        Play.Load("rig");
        // A name not in the list is appended at the end, carrying the current angle of 30.
        Play.Run("set CamRig MAD_CamRig.LeftRightTargetAngle 30", "call CamRig MAD_CamRig.SaveToPositionList Mine");
        Assert.Equal(new[] { "Front", "Side", "Car", "Mine" }, Rig.SavedPositions.Select(p => p.name));
        Assert.Equal(30f, Rig.SavedPositions[3].LeftRightAngle);

        // Saving to index 1 overwrites Side with the current view under the name New Position;
        // ReorderList 0 3 then swaps Front and Mine.
        Play.Run("call CamRig MAD_CamRig.SaveToPositionList 1", "call CamRig MAD_CamRig.ReorderList 0 3");
        Assert.Equal(new[] { "Mine", "New Position", "Car", "Front" }, Rig.SavedPositions.Select(p => p.name));
        Assert.Equal(30f, Rig.SavedPositions[1].LeftRightAngle);
    }

    [Fact]
    public void R7_APositionWithATransformTargetChasesTheMovingCar()
    {
        Play.Load("rig");
        Play.Run("call CamRig MAD_CamRig.LoadPosition Car", "frames 20");
        // Sampled after the flight to Car has begun; ten frames later the target has moved along
        // with the car and equals its position exactly.
        float z = Rig.TargetPosTarget.z;
        Play.Run("frames 10");
        Assert.NotEqual(z, Rig.TargetPosTarget.z);
        Assert.Equal(Play.Get<Transform>("Car").position, Rig.TargetPosTarget);
        Assert.Same(Play.Get<Transform>("Car"), Rig.ChaseTransform);
    }

    [Fact]
    public void R8_APressOverTheUiRaisesUiClickedAndTurnsNothing()
    {
        Play.Load("rig");
        int clicks = 0;
        MAD_CamRig.ClickEventHandler onClick = () => clicks++;
        MAD_CamRig.UIClicked += onClick;
        try
        {
            // The pointer stays over the panel for the whole drag, so UIClicked fires at least
            // once and the angle target stays at 0.
            Play.Run("over Canvas/Panel");
            Play.Run(Drag(192, 0));
            Assert.True(clicks > 0);
            Assert.Equal(0f, Rig.LeftRightTargetAngle);
        }
        finally
        {
            MAD_CamRig.UIClicked -= onClick;
        }
    }

    [Fact]
    public void R9_TheFadeWaitsForTheIntroThenFollowsFadeDownAndFadeUp()
    {
        Play.Load("rig");
        // At frame 50 the intro still holds the fade fully opaque, and by frame 350 it has
        // cleared; FadeDown and FadeUp each get 300 frames to finish.
        Play.Run("frames 50");
        Assert.Equal(1f, Rig.FadeColor.a);
        Play.Run("frames 300");
        Assert.True(Rig.FadeColor.a < 0.05f);
        Play.Run("call CamRig MAD_CamRig.FadeDown", "frames 300");
        Assert.True(Rig.FadeColor.a > 0.95f);
        Play.Run("call CamRig MAD_CamRig.FadeUp", "frames 300");
        Assert.True(Rig.FadeColor.a < 0.05f);
    }

    [Fact]
    public void R10_AutoRotationCreepsOnAfterTheWaitingTime()
    {
        Play.Load("rig");
        // At speed 5 the target is still 0 after 170 frames; after 470 frames it has grown, and 60
        // frames later it is larger again.
        Play.Run("set CamRig MAD_CamRig.AutoRotateSpeed 5", "frames 170");
        Assert.Equal(0f, Rig.LeftRightTargetAngle);
        Play.Run("frames 300");
        float angle = Rig.LeftRightTargetAngle;
        Assert.True(angle > 0f);
        Play.Run("frames 60");
        Assert.True(Rig.LeftRightTargetAngle > angle);
    }

    [Fact]
    public void R11_NoiseOffsetsTheRigFromItsTarget()
    {
        Play.Load("rig");
        Play.Run("frames 10");
        // With no noise the rig sits exactly on its target; with amplitude 2 the offset exceeds
        // 0.1 and its y equals NoiseVec.y.
        Assert.Equal(Rig.TargetPosActual, Rig.transform.position);
        Play.Run("set CamRig MAD_CamRig.NoiseAmplitude 2", "frames 10");
        Vector3 offset = Rig.transform.position - Rig.TargetPosActual;
        Assert.True(offset.magnitude > 0.1f);
        Near(Rig.NoiseVec.y, offset.y, 0.001f);
    }

    [Fact]
    public void R12_SettingsFlightStateInputTimeAndTheDebugPanel()
    {
        Play.Load("rig");
        // SetControlSensibility 2 sets both speeds to 2 and PinchMultiplier to 1. With no flight
        // running GetFlightState gives False, and 30 frames without input give 0.5 from
        // GetTimeSinceLastInput.
        string output = Play.Run("frames 30", "call CamRig MAD_CamRig.SetControlSensibility 2", "call CamRig MAD_CamRig.GetFlightState",
            "call CamRig MAD_CamRig.GetTimeSinceLastInput", "call CamRig MAD_CamRig.SwitchDebugging", "frames 1");
        Assert.Equal(new[] { 2f, 2f, 1f }, new[] { Rig.MouseSpeed, Rig.ZoomSpeed, Rig.PinchMultiplier });
        Assert.Contains("CamRig.MAD_CamRig.GetFlightState -> False", output);
        Assert.Contains("CamRig.MAD_CamRig.GetTimeSinceLastInput -> 0.5", output);
        Assert.True(Rig.DrawDebug);
        Assert.DoesNotContain("Exception", output);
    }

    [Fact]
    public void R13_SettingATargetValuePutsTheRigThereAtOnce()
    {
        Play.Load("rig");
        // No frames run between the set commands and the checks, so setting a target moves the
        // transform and the camera at once.
        Play.Run("set CamRig MAD_CamRig.LeftRightTargetAngle 30", "set CamRig MAD_CamRig.DistanceLerpTarget 1");
        Near(30f, Rig.transform.eulerAngles.y);
        Near(-10f, Play.Get<Transform>("CamRig/Main Camera").localPosition.z);
    }

    [Fact]
    public void E1_ToolsSavesTheCurrentPositionToTheList()
    {
        Play.Load("rig");
        // The Tools foldout is opened first so its save button can be pressed; the new entry gets
        // the name New Position and the current angle of 30.
        Play.Run("set CamRig MAD_CamRig.LeftRightTargetAngle 30", "gui Tools", "gui Save current Position to List", "inspect CamRig");
        Assert.Equal("New Position", Rig.SavedPositions[3].name);
        Assert.Equal(30f, Rig.SavedPositions[3].LeftRightAngle);
    }

    [Fact]
    public void E2_TheListRowsGoToEditRemoveAndMove()
    {
        Play.Load("rig");
        // Go To#2 moves to the second row, Side, at 90 degrees; Edit#1 then stores that view in
        // Front but keeps Front's name.
        Play.Run("gui Go To#2", "inspect CamRig");
        Near(90f, Rig.transform.eulerAngles.y);
        Play.Run("gui Edit#1", "inspect CamRig");
        Assert.Equal(90f, Rig.SavedPositions[0].LeftRightAngle);
        Assert.Equal("Front", Rig.SavedPositions[0].name);

        // Move Down#1 gives Side, Front, Car; the asserted order means Move Up#2 moved Car, in the
        // third row, and pressing Move Up#3 yields an error line.
        Play.Run("gui Move Down#1", "inspect CamRig", "gui Move Up#2", "inspect CamRig");
        Assert.Equal(new[] { "Side", "Car", "Front" }, Rig.SavedPositions.Select(p => p.name));
        Assert.StartsWith("error:", Play.Run("gui Move Up#3", "inspect CamRig"));
        // Removing row 2 twice takes out Car and then Front; the second removal, of the last row,
        // throws no exception.
        Play.Run("gui Remove#2", "inspect CamRig");
        Assert.Equal(new[] { "Side", "Front" }, Rig.SavedPositions.Select(p => p.name));
        Assert.DoesNotContain("Exception", Play.Run("gui Remove#2", "inspect CamRig"));
        Assert.Equal(new[] { "Side" }, Rig.SavedPositions.Select(p => p.name));
    }

    [Fact]
    public void E3_SlidersClampFoldoutsOpenAndAChangeRunsOnValidate()
    {
        Play.Load("rig");
        // Mouse Speed entered as 50 is clamped to 20; clicking the Front label opens that entry's
        // foldout.
        Play.Run("gui Mouse Speed=50", "gui Front", "inspect CamRig");
        Assert.Equal(20f, Rig.MouseSpeed);
        Assert.True(Rig.SavedPositions[0].FoldOut);
        // The height override is switched on first so the limit slider is drawn; the value 120 is
        // clamped to 90.
        Play.Run("gui Override Height", "gui Upper Height Limit=120", "inspect CamRig");
        Assert.True(Rig.SavedPositions[0].OverrideHeight);
        Assert.Equal(90f, Rig.SavedPositions[0].Limit_high);

        // No frames run here, so the 30-degree tilt from the global height override comes from
        // OnValidate.
        Play.Run("gui Override Height for all views", "gui Highest CamPoint=60", "inspect CamRig");
        Near(30f, Rig.transform.eulerAngles.x);
    }
}
