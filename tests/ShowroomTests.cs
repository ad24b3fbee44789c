/*
 * Plays the showroom and closeup scenes through the Play harness and checks product cycling, hover
 * and selection highlights, close-up camera moves, localized texts, animation, turntable rotation,
 * x-ray materials and expanding panels. Lookups read live components after each batch of frames,
 * so each assertion sees the state the commands left. The German tests set the static
 * selectedLocale before loading the scene.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ShowroomTests
{
    static string Material(string name)
    {
        // Compares materials by name, so highlight swaps and restores show up as name changes.
        return Play.Get<Renderer>(name).material.name;
    }

    static string Text(string name)
    {
        return Play.Get<TextMeshProUGUI>(name).text;
    }

    static string[] Click(string name, string button = "left")
    {
        // Unlike the Click in the rig tests, this leaves the pointer over the object afterwards,
        // and it can press the right button as well as the left.
        return new[] { "over " + name, button + " down", "frames 1", button + " up", "frames 1" };
    }

    static void Near(float expected, float actual, float tolerance = 0.01f)
    {
        Assert.InRange(actual, expected - tolerance, expected + tolerance);
    }

    static void LoadShowroomInGerman()
    {
        // Set before the load so the scene starts in German; L1 shows that clicking English sets
        // it to 0.
        LocalizationHandler.selectedLocale = 1;
        Play.Load("showroom");
        Play.Run("frames 1");
    }

    static float[] ProductX()
    {
        // The shown product sits at x 0 and hidden ones at 2000, so this array reveals which
        // product is showing.
        return new[] { "Chair", "Lamp", "Sofa" }.Select(name => Play.Get<Transform>(name).position.x).ToArray();
    }

    [Fact]
    public void P1_ProductCycleShowsOneProductWrapsAndQuits()
    {
        Play.Load("showroom");
        Play.Run("frames 1");
        Assert.Equal(new[] { 0f, 2000f, 2000f }, ProductX());

        // PreviousProduct from Chair wraps round to Sofa; two NextProduct calls then go Sofa,
        // Chair, Lamp.
        Play.Run("call Products ProductCycle.PreviousProduct");
        Assert.Equal(new[] { 2000f, 2000f, 0f }, ProductX());
        Play.Run("call Products ProductCycle.NextProduct", "call Products ProductCycle.NextProduct");
        Assert.Equal(new[] { 2000f, 0f, 2000f }, ProductX());

        // After QuitApp the five frames do not run, so the frame count stays at 1.
        Play.Run("call Products ProductCycle.QuitApp", "frames 5");
        Assert.Equal(1, Time.frameCount);
    }

    [Fact]
    public void S1_HoverHighlightsAndLeavingRestoresButNotTheSelectedProduct()
    {
        Play.Load("showroom");
        // Hovering swaps in Highlight and leaving puts Metal back; a clicked product keeps its
        // Highlight while the pointer passes on and off another.
        Play.Run("frames 1", "over Lamp", "frames 1");
        Assert.Equal("Highlight", Material("Lamp"));
        Play.Run("over -", "frames 1");
        Assert.Equal("Metal", Material("Lamp"));

        Play.Run(Click("Chair"));
        Play.Run("over Lamp", "frames 1", "over -", "frames 1");
        Assert.Equal("Highlight", Material("Chair"));
    }

    [Fact]
    public void S2_AClickSelectsTheSameClickDeselectsAndARightClickDoesNothing()
    {
        LoadShowroomInGerman();
        // A click shows the product's name and German info; a second click clears the title, shows
        // the German prompt and restores Wood.
        Play.Run(Click("Chair"));
        Assert.Equal("Chair", Text("Canvas/Title"));
        Assert.Equal("Ein Stuhl aus geölter Eiche", Text("Canvas/Info"));
        Play.Run(Click("Chair"));
        Assert.Equal("", Text("Canvas/Title"));
        Assert.Equal("Wähle ein Produkt", Text("Canvas/Info"));
        Assert.Equal("Wood", Material("Chair"));

        // Selecting Lamp after Chair gives Chair back its Wood material, and the right click on
        // Sofa changes neither the title nor the highlights.
        Play.Run(Click("Chair").Concat(Click("Lamp")).Concat(Click("Sofa", "right")).ToArray());
        Assert.Equal("Lamp", Text("Canvas/Title"));
        Assert.Equal(new[] { "Wood", "Highlight" }, new[] { Material("Chair"), Material("Lamp") });
    }

    [Fact]
    public void S3_CloseupHighlightsEveryRendererAndMovesTheCameraThereAndBack()
    {
        Play.Load("closeup");
        // Hovering one child highlights every renderer of Speaker, each with its own glow
        // material.
        Play.Run("frames 1", "over Speaker/Grill", "frames 1");
        Assert.Equal(new[] { "BodyGlow", "GrillGlow" }, new[] { Material("Speaker/Body"), Material("Speaker/Grill") });

        // The click moves the camera to the close-up pose, and while in close-up, hovering Radio
        // leaves it unhighlighted; a second click restores the starting pose.
        Play.Run(Click("Speaker"));
        Transform camera = Play.Get<Transform>("Main Camera");
        Assert.Equal(new Vector3(0f, 0.5f, -1.5f), camera.position);
        Near(10f, camera.eulerAngles.x);
        Play.Run("over Radio", "frames 1");
        Assert.Equal("Black", Material("Radio/Body"));

        Play.Run(Click("Speaker"));
        Assert.Equal(new Vector3(0f, 1f, -5f), camera.position);
        Assert.Equal(Vector3.zero, camera.eulerAngles);

        // From one close-up straight to another, and back out to the view before the first.
        Play.Run(Click("Speaker").Concat(Click("Radio")).Concat(Click("Radio")).ToArray());
        // Speaker, Radio, then Radio again ends at the pose held before Speaker, not at Speaker's
        // close-up.
        Assert.Equal(new Vector3(0f, 1f, -5f), camera.position);
    }

    [Fact]
    public void L1_TheLanguageTogglesSwitchTheLocaleAndInfoFollows()
    {
        LoadShowroomInGerman();
        Assert.True(Play.Get<Toggle>("Canvas/German").isOn);
        Assert.Equal("Wähle ein Produkt", Text("Canvas/Info"));
        // Clicking a toggle sets selectedLocale, refreshes Info and switches the other toggle off.
        Play.Run(Click("Canvas/English"));
        Assert.Equal("Choose a product", Text("Canvas/Info"));
        Assert.Equal(0, LocalizationHandler.selectedLocale);
        Assert.False(Play.Get<Toggle>("Canvas/German").isOn);
        Play.Run(Click("Canvas/German"));
        Assert.Equal("Wähle ein Produkt", Text("Canvas/Info"));
        Assert.False(Play.Get<Toggle>("Canvas/English").isOn);
        Assert.True(Play.Get<Toggle>("Canvas/German").isOn);
    }

    [Fact]
    public void L2_GetLocaleByIdAndSetStringReferenceGiveTheSelectedLocalesText()
    {
        LoadShowroomInGerman();
        // GetLocaleByID returns the German sofa text, and SetStringReference writes the German
        // lamp text into Canvas/Info.
        string output = Play.Run("call Localization LocalizationHandler.GetLocaleByID sofa",
            "call Localization LocalizationHandler.SetStringReference Canvas/Info lamp");
        Assert.Contains("Localization.LocalizationHandler.GetLocaleByID -> Ein Sofa aus grauem Leinen", output);
        Assert.Equal("Eine Lampe aus gebürstetem Stahl", Text("Canvas/Info"));
    }

    [Fact]
    public void P2_TheAnimatorsValuesPoseTheDrivesAndAlwaysAnimatePingPongs()
    {
        Play.Load("showroom");
        // With animation off the values pose the object directly: linear 0.5 lifts it to 0.5,
        // circular 1 turns it to 90 degrees, and scale 0.25 grows it to 1.25.
        Play.Run("set Animated ExampleAnimator.linearValue 0.5", "set Animated ExampleAnimator.circularValue 1",
            "set Animated ExampleAnimator.scaleValue 0.25", "frames 1");
        Transform animated = Play.Get<Transform>("Animated");
        Assert.Equal(new Vector3(0f, 0.5f, 0f), animated.position);
        Near(90f, animated.eulerAngles.y);
        Assert.Equal(new Vector3(1.25f, 1.25f, 1.25f), animated.localScale);

        // P5 shows the height follows Mathf.PingPong(Time.time, 1); at the 1/60 s step that P5
        // also fits, 90 frames is 1.5 s, giving 0.5, and 120 frames is 2 s, giving 0.
        Play.Run("set Animated ExampleAnimator.alwaysAnimate true", "frames 89");
        Near(0.5f, animated.position.y);
        Play.Run("frames 30");
        Near(0f, animated.position.y);
    }

    [Fact]
    public void P3_RotateObjectRampsUpSpinsRampsDownAndStops()
    {
        Play.Load("showroom");
        // After 100 frames the turntable runs at full speed, turning 6 degrees per frame.
        Play.Run("frames 1", "call Turntable RotateObject.StartRotation", "frames 100");
        Transform turntable = Play.Get<Transform>("Turntable");
        float angle = turntable.eulerAngles.y;
        Play.Run("frames 1");
        Near(6f, Mathf.DeltaAngle(angle, turntable.eulerAngles.y));

        // Forty-five frames into the stop it still turns between 0.5 and 5.5 degrees per frame;
        // after 60 more frames its angle no longer changes.
        Play.Run("call Turntable RotateObject.StopRotation", "frames 45");
        angle = turntable.eulerAngles.y;
        Play.Run("frames 1");
        Assert.InRange(Mathf.DeltaAngle(angle, turntable.eulerAngles.y), 0.5f, 5.5f);
        Play.Run("frames 60");
        angle = turntable.eulerAngles.y;
        Play.Run("frames 10");
        Assert.Equal(angle, turntable.eulerAngles.y);
    }

    [Fact]
    public void P4_FaceCameraTurnsTheLabelAboutYTowardTheCamera()
    {
        Play.Load("showroom");
        Play.Run("frames 1");
        Vector3 euler = Play.Get<Transform>("Label").eulerAngles;
        // Only the yaw changes; x and z stay at 0, so the label stays upright.
        Near(26.57f, euler.y);
        Assert.Equal(0f, euler.x);
        Assert.Equal(0f, euler.z);
    }

    [Fact]
    public void P5_TimeMultiplierMakesTimeBasedPartsRunFaster()
    {
        Play.Load("showroom");
        // The multiplier goes into Time.timeScale. The expected 1 + 1/60 fits one frame at normal
        // speed and then 15 frames at four times speed, each 1/60 s long.
        Play.Run("call TimeControl TimeMultiplier.SetTimeMultiplier 4", "frames 1", "set Animated ExampleAnimator.alwaysAnimate true", "frames 15");
        Assert.Equal(4f, Time.timeScale);
        Near(1f + 1f / 60f, Time.time);
        Near(Mathf.PingPong(Time.time, 1f), Play.Get<Transform>("Animated").position.y);
    }

    [Fact]
    public void P6_XraySwapsAllMaterialsButTheExceptionsAndRestoresThem()
    {
        Play.Load("showroom");
        Play.Run("frames 1", "call Xray XrayHandler.SwitchXrayOnOff");
        // Every material slot becomes Xray except Chrome, which is kept; a second switch restores
        // each slot's original material in order.
        Assert.Equal(new[] { "Xray", "Xray", "Xray", "Chrome" },
            new[] { "Engine", "Engine/Piston", "Engine/Bolt" }.SelectMany(name => Play.Get<Renderer>(name).materials.Select(m => m.name)));
        Play.Run("call Xray XrayHandler.SwitchXrayOnOff");
        Assert.Equal(new[] { "Steel", "Paint", "Steel", "Chrome" },
            new[] { "Engine", "Engine/Piston", "Engine/Bolt" }.SelectMany(name => Play.Get<Renderer>(name).materials.Select(m => m.name)));
    }

    [Fact]
    public void P7_UspPanelsStartCollapsedAndAToggleClickExpandsAndCollapses()
    {
        Play.Load("showroom");
        Play.Run("frames 30");
        RectTransform usp = Play.Get<RectTransform>("Canvas/Usps/Usp1");
        CanvasGroup details = Play.Get<CanvasGroup>("Canvas/Usps/Usp1/Details");
        Image outline = Play.Get<Image>("Canvas/Usps/Usp1/Outline");
        // After 30 frames the panel is collapsed at 60 high, with hidden details and no outline; a
        // click expands it to 180 within 20 frames, and a second click collapses it again.
        Assert.Equal(new Vector2(300f, 60f), usp.sizeDelta);
        Assert.Equal(0f, details.alpha);
        Assert.False(outline.enabled);

        Play.Run(Click("Canvas/Usps/Usp1"));
        Play.Run("frames 20");
        Assert.Equal(new Vector2(300f, 180f), usp.sizeDelta);
        Assert.Equal(1f, details.alpha);
        Assert.True(outline.enabled);
        Play.Run(Click("Canvas/Usps/Usp1"));
        Play.Run("frames 20");
        Assert.Equal(60f, usp.sizeDelta.y);
        Assert.False(outline.enabled);
    }
}
