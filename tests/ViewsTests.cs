/*
 * Plays the views scene, in which a StateDrivenCamera has one CinemachineFreeLook child per view.
 * The tests check which view is live and how look, pan, zoom, offset and auto-rotation change each
 * view's axis value, lens shift and orbit radii. Live reads the state-driven camera's LiveChild,
 * and Radii lists the radii in m_Orbits order.
 */
using System.Linq;
using Cinemachine;
using UnityEngine;
using Xunit;

public class ViewsTests
{
    static CinemachineFreeLook View(string name)
    {
        return Play.Get<CinemachineFreeLook>("StateDrivenCamera/" + name);
    }

    static string Live { get { return Play.Get<CinemachineStateDrivenCamera>("StateDrivenCamera").LiveChild.name; } }

    static void Near(float expected, float actual, float tolerance = 0.01f)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    static float[] Radii(string name)
    {
        return View(name).m_Orbits.Select(o => o.m_Radius).ToArray();
    }

    [Fact]
    public void V1_ARigIsBuiltForEachViewAndFrontIsLive()
    {
        Play.Load("views");
        Play.Run("frames 1");
        CinemachineFreeLook front = View("Front");
        // Rounded to four places because 4.3589 is sqrt(10² − 9²): the orbits at heights 9 and -9
        // lie on the sphere whose radius is the middle orbit's 10.
        Assert.Equal(new[] { 9f, 0f, -9f, 4.3589f, 10f, 4.3589f }, front.m_Orbits.Select(o => o.m_Height).Concat(Radii("Front")).Select(v => (float)System.Math.Round(v, 4)));
        Assert.Equal(new[] { 6f, 0f, -3f, 3f, 8f, 5f }, View("Side").m_Orbits.Select(o => o.m_Height).Concat(Radii("Side")));
        Assert.Equal(new[] { 40f, 60f }, new[] { front.m_Lens.FieldOfView, View("Side").m_Lens.FieldOfView });
        Assert.Equal(new Vector3(0f, 1f, 0f), front.m_LookAt.position);
        // The two views get two state instructions, and Front is live at the start.
        Assert.Equal(2, Play.Get<CinemachineStateDrivenCamera>("StateDrivenCamera").m_Instructions.Length);
        Assert.Equal("Front", Live);
    }

    [Fact]
    public void V2_ChangeCameraViewByNameAndIndexRejectsUnknownViews()
    {
        Play.Load("views");
        // Views can be picked by name or index; the unknown name, index 2 and index -1 return
        // false, and the valid index 0 makes Front live again.
        string output = Play.Run("frames 1", "call CameraController CameraController.ChangeCameraView Side", "call CameraController CameraController.ChangeCameraView Nope");
        Assert.Equal("Side", Live);
        Assert.Contains("ChangeCameraView -> True", output);
        Assert.Contains("ChangeCameraView -> False", output);
        output = Play.Run("call CameraController CameraController.ChangeCameraView 0", "call CameraController CameraController.ChangeCameraView 2", "call CameraController CameraController.ChangeCameraView -1");
        Assert.Equal("Front", Live);
        Assert.Equal(2, output.Split("ChangeCameraView -> False").Length - 1);
    }

    [Fact]
    public void V3_TheDebugGuiSwitchesViewsAndTheOffset()
    {
        Play.Load("views");
        Play.Run("frames 1", "gui Side", "frames 1");
        Assert.Equal("Side", Live);
        // Activate Offset eases the live view's lens shift to that view's offset within 30 frames.
        Play.Run("gui Activate Offset", "frames 30");
        Assert.Equal(new Vector2(0.1f, 0.05f), View("Side").m_Lens.LensShift);
    }

    [Fact]
    public void V4_ActivateOffsetShiftsEveryLensAndAPanReturnsToTheShiftedLens()
    {
        Play.Load("views");
        // Six frames in, Front's shift is near 0.1 on its way to 0.2; after 26 frames Front and
        // Side each hold their own offset.
        Play.Run("frames 1", "call CameraController CameraController.ActivateOffset true", "frames 6");
        Near(0.1f, View("Front").m_Lens.LensShift.x, 0.03f);
        Play.Run("frames 20");
        Assert.Equal(new Vector2(0.2f, 0f), View("Front").m_Lens.LensShift);
        Assert.Equal(new Vector2(0.1f, 0.05f), View("Side").m_Lens.LensShift);

        // After a right-drag pan the lens returns to the offset shift, not to zero; switching the
        // offset off brings it back to zero.
        Play.Run("right down", "frames 1", "mouse 200 100", "frames 1", "right up", "frames 30");
        Assert.Equal(new Vector2(0.2f, 0f), View("Front").m_Lens.LensShift);
        Play.Run("call CameraController CameraController.ActivateOffset false", "frames 30");
        Assert.Equal(Vector2.zero, View("Front").m_Lens.LensShift);
    }

    [Fact]
    public void V5_AutoRotationTurnsFrontAfterIdleAndTheNextInputRestoresTheView()
    {
        Play.Load("views");
        // The mouse move counts as input. Auto-rotation has not started after 100 idle frames but
        // has by 130; it makes Front live and turns its axis, and the next mouse move stops it and
        // makes Side live again.
        string output = Play.Run("frames 1", "call CameraController CameraController.ChangeCameraView Side", "mouse 10 10", "frames 100");
        Assert.DoesNotContain("Auto-rotate started.", output);
        Assert.Contains("Auto-rotate started.", Play.Run("frames 30"));
        Assert.Equal("Front", Live);
        float angle = View("Front").m_XAxis.Value;
        Play.Run("frames 30");
        Assert.True(View("Front").m_XAxis.Value > angle);

        Assert.Contains("Auto-rotate stopped.", Play.Run("mouse 20 20", "frames 1"));
        Assert.Equal("Side", Live);
    }

    [Fact]
    public void V6_MouseLookTurnsTheLiveViewWithinItsAngleLimit()
    {
        Play.Load("views");
        // A 100 px drag turns the live view by 100. On Side a 300 px drag held for 120 frames
        // stops near 45, and Front's axis stays at 100.
        Play.Run("frames 1", "left down", "frames 1", "mouse 100 0", "frames 1", "left up", "frames 1");
        Assert.Equal(100f, View("Front").m_XAxis.Value);

        Play.Run("call CameraController CameraController.ChangeCameraView Side", "left down", "frames 1", "mouse 300 0", "frames 120");
        Assert.Equal(0f, View("Front").m_XAxis.Value - 100f);
        Near(45f, View("Side").m_XAxis.Value, 0.5f);
    }

    [Fact]
    public void V7_AFingerDragTurnsTheViewWhichCoastsAndStops()
    {
        Play.Load("views");
        // A 60 px finger drag turns the view by 10; after release it keeps turning, then stops
        // within 65 frames.
        Play.Run("frames 1", "touch 0 500 500", "frames 1", "touch 0 560 500", "frames 1");
        Near(10f, View("Front").m_XAxis.Value);
        Play.Run("touch 0 up", "frames 5");
        float coasted = View("Front").m_XAxis.Value;
        Assert.True(coasted > 10f);
        Play.Run("frames 60");
        float stopped = View("Front").m_XAxis.Value;
        Assert.True(stopped > coasted);
        Play.Run("frames 10");
        Assert.Equal(stopped, View("Front").m_XAxis.Value);
    }

    [Fact]
    public void V8_ARightDragOrTwoFingersPanTheLensWhichReturnsOnRelease()
    {
        Play.Load("views");
        // A right drag to (120, 60) shifts the lens by (-0.1, -0.05), and two fingers moved 60 px
        // together shift x by -0.05; both ease back to zero on release.
        Play.Run("frames 1", "right down", "frames 1", "mouse 120 60", "frames 1");
        Near(-0.1f, View("Front").m_Lens.LensShift.x);
        Near(-0.05f, View("Front").m_Lens.LensShift.y);
        Play.Run("right up", "frames 30");
        Assert.Equal(Vector2.zero, View("Front").m_Lens.LensShift);

        Play.Run("touch 0 500 500", "touch 1 700 500", "frames 1", "touch 0 560 500", "touch 1 760 500", "frames 1");
        Near(-0.05f, View("Front").m_Lens.LensShift.x);
        Play.Run("touch 0 up", "touch 1 up", "frames 30");
        Assert.Equal(Vector2.zero, View("Front").m_Lens.LensShift);
    }

    [Fact]
    public void V9_TheWheelOrAPinchScalesTheRadiiWithinTheBand()
    {
        Play.Load("views");
        // One wheel step brings the middle radius from 10 to 7.5; three steps back would pass 12.5
        // but stop there, and a two-finger spread brings it back to 7.5.
        Play.Run("frames 1", "scroll 120", "frames 120");
        Near(7.5f, Radii("Front")[1]);
        Play.Run("scroll -120", "frames 1", "scroll -120", "frames 1", "scroll -120", "frames 120");
        Near(12.5f, Radii("Front")[1]);

        Play.Run("touch 0 500 500", "touch 1 700 500", "frames 1", "touch 0 450 500", "touch 1 750 500", "frames 1",
            "touch 0 400 500", "touch 1 800 500", "frames 1", "touch 0 up", "touch 1 up", "frames 120");
        Near(7.5f, Radii("Front")[1]);
    }

    [Fact]
    public void V10_ThePointerOverTheUiBlocksLookPanAndZoom()
    {
        Play.Load("views");
        // With the pointer over the panel, presses, moves and the wheel leave the axis, lens shift
        // and middle radius at their starting values.
        Play.Run("frames 1", "over Canvas/Panel", "left down", "right down", "frames 1", "mouse 200 100", "scroll 120", "frames 60");
        CinemachineFreeLook front = View("Front");
        Assert.Equal(0f, front.m_XAxis.Value);
        Assert.Equal(Vector2.zero, front.m_Lens.LensShift);
        Assert.Equal(10f, Radii("Front")[1]);
    }
}
