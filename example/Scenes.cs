/*
 * Builds in code the object trees of four scenes: each build method creates GameObjects, parents
 * them, attaches components, fills their serialized fields through Player.Set and then wires UI
 * events by hand. Program looks a build up by name through Get and hands it to Player.Load, so a
 * build takes no arguments and returns nothing; a scene exists only as the objects it creates.
 * Make, Add and At are the shared helpers, and objects are tied together only by the references
 * passed between these calls.
 */
using System;
using System.Collections.Generic;
using Cinemachine;
using TMPro;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem;
using UnityEngine.Localization;
using UnityEngine.Localization.Components;
using UnityEngine.Localization.Settings;
using UnityEngine.UI;
using UnityStandIn;

/// <summary>
/// The host's part: the four scenes that the project's scene files would hold (../shared/jobs.md).
/// Serialized fields are set through Player.Set, as Unity's deserializer would.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Program prints this list in its usage message, so it has to match the cases in Get; a name
    /// missing from Get gives null and the usage path.
    /// </summary>
    public static readonly string[] Names = { "rig", "views", "showroom", "closeup" };

    public static Action Get(string name)
    {
        switch (name)
        {
            case "rig": return Rig;
            case "views": return Views;
            case "showroom": return Showroom;
            case "closeup": return Closeup;
            // An unknown name, or a null one, lands here, and Program answers null by printing
            // usage and returning 1.
            default: return null;
        }
    }

    /// <summary>
    /// The types go to the GameObject constructor, so those components exist before any Add; a null
    /// parent leaves the object at the root.
    /// </summary>
    static GameObject Make(string name, GameObject parent, params Type[] types)
    {
        GameObject go = new GameObject(name, types);
        if (parent != null)
        {
            go.transform.parent = parent.transform;
        }
        return go;
    }

    /// <summary>
    /// Fields are set one by one in argument order after the component is added; they are named by
    /// strings, so a misspelt or renamed field is not caught when compiling.
    /// </summary>
    static T Add<T>(GameObject go, params (string field, object value)[] fields) where T : Component
    {
        T component = go.AddComponent<T>();
        foreach ((string field, object value) in fields)
        {
            Player.Set(component, field, value);
        }
        return component;
    }

    /// <summary>
    /// Position and rotation are local, so they are relative to the parent; returning the object
    /// lets a call wrap Make, as in At(Make(...), ...).
    /// </summary>
    static GameObject At(GameObject go, Vector3 position, Vector3 euler)
    {
        go.transform.localPosition = position;
        go.transform.localRotation = Quaternion.Euler(euler);
        return go;
    }

    static void Rig()
    {
        GameObject rigObject = Make("CamRig", null);
        GameObject camera = Make("Main Camera", rigObject, typeof(Camera));
        // The camera gets the tag Unity uses for its main camera.
        camera.tag = "MainCamera";
        GameObject car = At(Make("Car", null), new Vector3(5f, 0f, 0f), Vector3.zero);
        GameObject canvas = Make("Canvas", null, typeof(RectTransform));
        GameObject panel = Make("Panel", canvas, typeof(RectTransform));
        GameObject prefabs = Make("Prefabs", null);
        // Deactivating Prefabs keeps the PositionButton template under it inactive; the rig's
        // interface receives that template's Text as CamPosButton.
        prefabs.SetActive(false);
        GameObject positionButton = Make("PositionButton", prefabs, typeof(RectTransform), typeof(Button), typeof(Text));

        CamPos front = new CamPos("Front", Vector3.zero, 0f, 0.5f, 0.5f, 60f, 0f, 0f, 0f, 0f, false, false);
        CamPos side = new CamPos("Side", new Vector3(0f, 1f, 0f), 90f, 0.2f, 0.8f, 40f, 0f, 0f, 2f, 20f, false, true);
        // The third saved position follows the car: isTransformTarget with TargetTransform set to
        // the car's transform, plus ChaseRotate.
        CamPos chase = new CamPos("Car", Vector3.zero, 180f, 0.5f, 0.3f, 50f, 0f, 0f, 0f, 0f, false, false)
        {
            isTransformTarget = true,
            TargetTransform = car.transform,
            ChaseRotate = true
        };
        // Every Target and _Default limit equals its live counterpart (heights 0..90, distances
        // 1..10, field of view 60), so the rig starts already at its targets.
        MAD_CamRig rig = Add<MAD_CamRig>(rigObject, ("isSetup", true), ("fadeAtStart", true), ("IntroWaitingtime", 1f),
            ("LowestPoint", 0f), ("HighestPoint", 90f), ("LowestPointTarget", 0f), ("HighestPointTarget", 90f),
            ("LowestPoint_Default", 0f), ("HighestPoint_Default", 90f),
            ("minDistance", 1f), ("maxDistance", 10f), ("minDistanceTarget", 1f), ("maxDistanceTarget", 10f),
            ("minDistance_Default", 1f), ("maxDistance_Default", 10f), ("FoVTarget", 60f), ("FoVActual", 60f),
            ("SavedPositions", new List<CamPos> { front, side, chase }));
        // MouseWheelExtension sits on the rig's object, where the rig reads the wheel through it.
        Add<MouseWheelExtension>(rigObject);
        Add<MAD_CamRig_Interface>(rigObject, ("ButtonPanel", (RectTransform)panel.transform), ("CamPosButton", positionButton.GetComponent<Text>()));

        // startPosition equals the (5, 0, 0) that At gave the car, so the drive starts where the
        // car stands and runs 10 units along z.
        LinearDrive linear = Add<LinearDrive>(car, ("startPosition", new Vector3(5f, 0f, 0f)), ("endPosition", new Vector3(5f, 0f, 10f)));
        CircularDrive circular = Add<CircularDrive>(car, ("endAngle", Quaternion.Euler(0f, 90f, 0f)));
        // Start and end scale are both one, so this drive leaves the car's size unchanged.
        ScaleDrive scale = Add<ScaleDrive>(car, ("startScale", Vector3.one), ("endScale", Vector3.one));
        Add<ExampleAnimator>(car, ("exampleLinearDrive", linear), ("exampleCircularDrive", circular), ("exampleScaleDrive", scale), ("alwaysAnimate", true));

        // "Front" matches a saved position's name; "Nowhere" matches none of Front, Side and Car.
        foreach (string text in new[] { "Front", "Nowhere" })
        {
            GameObject button = Make(text + "Button", canvas, typeof(RectTransform), typeof(Button));
            Add<Text>(button, ("text", text));
            // Both buttons call the same LoadPosition with no argument.
            button.GetComponent<Button>().onClick.AddListener(rig.LoadPosition);
        }
        // Utilities.CheckForUIBlocking consults the current EventSystem and reports no blocking
        // while there is none.
        Make("EventSystem", null, typeof(EventSystem));
    }

    static void Views()
    {
        // Front keeps the default rigs; Side sets manualRigs and gives explicit top, middle and
        // bottom heights and radii.
        MView front = Add<MView>(At(Make("Front", null), new Vector3(0f, 1f, -10f), Vector3.zero),
            ("viewName", "Front"), ("targetDistance", 10f), ("percent", 0.9f), ("focalLength", 40f), ("focalShiftOffset", new Vector2(0.2f, 0f)));
        MView side = Add<MView>(At(Make("Side", null), new Vector3(-10f, 1f, 0f), new Vector3(0f, 90f, 0f)),
            ("viewName", "Side"), ("manualRigs", true), ("angularLimit", 90f), ("focalShiftOffset", new Vector2(0.1f, 0.05f)),
            ("topRig", new MView.CamRig { height = 6f, radius = 3f }), ("middleRig", new MView.CamRig { height = 0f, radius = 8f }),
            ("bottomRig", new MView.CamRig { height = -3f, radius = 5f }));

        GameObject stateDriven = Make("StateDrivenCamera", null);
        Animator animator = Add<Animator>(stateDriven);
        // The state-driven camera and, below, CameraController as targetAnimator get the same
        // Animator, so both read one current state.
        Add<CinemachineStateDrivenCamera>(stateDriven, ("m_AnimatedTarget", animator));

        GameObject controller = Make("CameraController", null);
        GameObject canvas = Make("Canvas", null, typeof(RectTransform));
        Make("Panel", canvas, typeof(RectTransform));
        GameObject prefabs = Make("Prefabs", null);
        prefabs.SetActive(false);
        // The View template under the inactive Prefabs carries a CinemachineFreeLook and the input
        // scripts, and is handed to CameraController as viewPrefab.
        GameObject view = Make("View", prefabs, typeof(CinemachineFreeLook));
        // Copies of View share this one reference and with it one action, so enabling it for one
        // copy enables it for all.
        Add<CinemachineInputProvider>(view, ("XYAxis", new InputActionReference { name = "Look" }));
        Add<FreeLookInput>(view);
        Add<PanInput>(view);
        Add<ZoomInput>(view);
        Add<FocalShiftOffsetInput>(view);

        // The views array lists front before side.
        Add<CameraController>(controller, ("stateDrivenCamera", stateDriven.transform), ("views", new[] { front, side }), ("viewPrefab", view),
            ("targetAnimator", animator), ("autorotate", true), ("autoRotateDelay", 2f), ("autoRotateSpeed", 10f), ("drawDebugUi", true));
        Make("EventSystem", null, typeof(EventSystem));
    }

    static void Showroom()
    {
        // English is added first and German second, the order of the toggles given to
        // LocalizationHandler and of the indices 0 and 1 their listeners pass.
        LocalizationSettings.AddLocale(Locale.CreateLocale("en"), "Showroom", ("choose", "Choose a product"),
            ("chair", "A chair of oiled oak"), ("lamp", "A lamp of brushed steel"), ("sofa", "A sofa in grey linen"));
        LocalizationSettings.AddLocale(Locale.CreateLocale("de"), "Showroom", ("choose", "Wähle ein Produkt"),
            ("chair", "Ein Stuhl aus geölter Eiche"), ("lamp", "Eine Lampe aus gebürstetem Stahl"), ("sofa", "Ein Sofa aus grauem Leinen"));

        At(Make("Main Camera", null, typeof(Camera)), new Vector3(0f, 1.5f, -6f), Vector3.zero).tag = "MainCamera";
        GameObject selector = Make("Selector", null);
        GameObject localization = Make("Localization", null);
        GameObject products = Make("Products", null);
        Material highlight = new Material("Highlight");
        List<GameObject> productList = new List<GameObject>();
        // Each product gets its own material but all share one highlight material; localeID is the
        // lower-cased name, so "Chair" gives "chair", a key of the Showroom table.
        foreach ((string name, string material) in new[] { ("Chair", "Wood"), ("Lamp", "Metal"), ("Sofa", "Fabric") })
        {
            GameObject product = Make(name, null);
            Add<MeshRenderer>(product, ("materials", new[] { new Material(material) }));
            Add<SelectableExample>(product, ("highlightMaterial", highlight), ("localeID", name.ToLowerInvariant()));
            productList.Add(product);
        }
        // Products go in creation order: Chair, Lamp, Sofa.
        Add<ProductCycle>(products, ("products", productList.ToArray()));
        Add<RotateObject>(Make("Turntable", null));
        Add<FaceCamera>(At(Make("Label", null), new Vector3(3f, 2f, 0f), Vector3.zero));
        Add<TimeMultiplier>(Make("TimeControl", null));

        // Animated moves from the origin one unit up, turns 90 degrees about y and grows to twice
        // its size; unlike Rig it leaves alwaysAnimate at the component's default.
        GameObject animated = Make("Animated", null);
        LinearDrive linear = Add<LinearDrive>(animated, ("startPosition", Vector3.zero), ("endPosition", new Vector3(0f, 1f, 0f)));
        CircularDrive circular = Add<CircularDrive>(animated, ("endAngle", Quaternion.Euler(0f, 90f, 0f)));
        ScaleDrive scale = Add<ScaleDrive>(animated, ("endScale", new Vector3(2f, 2f, 2f)));
        Add<ExampleAnimator>(animated, ("exampleLinearDrive", linear), ("exampleCircularDrive", circular), ("exampleScaleDrive", scale));

        GameObject xray = Make("Xray", null);
        GameObject engine = Make("Engine", null);
        Add<MeshRenderer>(engine, ("materials", new[] { new Material("Steel"), new Material("Paint") }));
        Add<MeshRenderer>(Make("Piston", engine), ("materials", new[] { new Material("Steel") }));
        GameObject bolt = Make("Bolt", engine);
        Add<MeshRenderer>(bolt, ("materials", new[] { new Material("Chrome") }));
        // Only Engine is listed; Piston and Bolt are its children, and Bolt is also given as an
        // exception.
        Add<XrayHandler>(xray, ("xRayMaterial", new Material("Xray")), ("objectList", new[] { engine }), ("exceptions", new[] { bolt }));

        GameObject canvas = Make("Canvas", null, typeof(RectTransform));
        TextMeshProUGUI title = Add<TextMeshProUGUI>(Make("Title", canvas, typeof(RectTransform)));
        GameObject info = Make("Info", canvas, typeof(RectTransform));
        TextMeshProUGUI infoText = Add<TextMeshProUGUI>(info);
        LocalizeStringEvent infoEvent = Add<LocalizeStringEvent>(info);
        // The info event starts on the "choose" key, the same key SelectorExample gets as
        // defaultLocaleID.
        infoEvent.StringReference.SetReference("Showroom", "choose");
        // The listener copies each string the event produces into infoText, so the visible text
        // follows locale changes.
        infoEvent.OnUpdateString.AddListener(text => infoText.text = text);
        Toggle english = Add<Toggle>(Make("English", canvas, typeof(RectTransform)));
        Toggle german = Add<Toggle>(Make("German", canvas, typeof(RectTransform)));
        // The chained assignment gives both toggles one ToggleGroup on the canvas.
        english.group = german.group = Add<ToggleGroup>(canvas);

        Add<SelectorExample>(selector, ("displayText", title), ("infoText", infoEvent), ("defaultLocaleID", "choose"));
        LocalizationHandler handler = Add<LocalizationHandler>(localization, ("_table", new LocalizedStringTable("Showroom")), ("languageToggles", new[] { english, german }));
        // Only a toggle turned on acts; one turned off passes false and is ignored, so a switch
        // calls ChangeLocale once.
        english.onValueChanged.AddListener(on => { if (on) handler.ChangeLocale(0); });
        german.onValueChanged.AddListener(on => { if (on) handler.ChangeLocale(1); });

        GameObject usps = Make("Usps", canvas, typeof(RectTransform), typeof(VerticalLayoutGroup), typeof(ContentSizeFitter));
        foreach (string name in new[] { "Usp1", "Usp2" })
        {
            // Each USP item has a Toggle and a fixed 300 by 180 size, with targetHeight set to 60
            // below.
            GameObject usp = Make(name, usps, typeof(RectTransform), typeof(Toggle), typeof(ContentSizeFitter));
            ((RectTransform)usp.transform).sizeDelta = new Vector2(300f, 180f);
            Image outline = Add<Image>(Make("Outline", usp, typeof(RectTransform)));
            // The Details object needs its CanvasGroup: FadeInWindow fetches it in Awake and fades
            // its alpha.
            FadeInWindow details = Add<FadeInWindow>(Make("Details", usp, typeof(RectTransform), typeof(CanvasGroup)));
            Add<ContentSizeFitter>(details.gameObject);
            Add<UspBehavior>(usp, ("targetHeight", 60f), ("outline", outline), ("fadeInWindow", details));
        }
        Make("EventSystem", null, typeof(EventSystem));
    }

    static void Closeup()
    {
        // Closeup puts the camera 5 units back and 1 up, tagged as the main camera.
        At(Make("Main Camera", null, typeof(Camera)), new Vector3(0f, 1f, -5f), Vector3.zero).tag = "MainCamera";
        Add<AdvancedSelectorExample>(Make("Selector", null));
        foreach (string name in new[] { "Speaker", "Radio" })
        {
            GameObject product = Make(name, null);
            MeshRenderer body = Add<MeshRenderer>(Make("Body", product), ("materials", new[] { new Material("Black") }));
            MeshRenderer grill = Add<MeshRenderer>(Make("Grill", product), ("materials", new[] { new Material("Mesh") }));
            // Each product's CloseUp point sits 0.5 up and 1.5 in front along negative z, tilted
            // 10 degrees about x, and is passed as cameraPosition.
            GameObject closeUp = At(Make("CloseUp", product), new Vector3(0f, 0.5f, -1.5f), new Vector3(10f, 0f, 0f));
            // renderMeshes and highlightMaterials list body and grill in the same order.
            Add<AdvancedSelectableExample>(product, ("renderMeshes", new Renderer[] { body, grill }),
                ("highlightMaterials", new[] { new Material("BodyGlow"), new Material("GrillGlow") }), ("cameraPosition", closeUp.transform));
        }
        Make("EventSystem", null, typeof(EventSystem));
    }
}
