using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.InputSystem.EnhancedTouch;
#if ENABLE_INPUT_SYSTEM 
using UnityEngine.InputSystem;
#endif
using Random = UnityEngine.Random;
using Touch = UnityEngine.InputSystem.EnhancedTouch.Touch;

/// <summary>
/// ___MAD_Camrig___
/// 
/// CamRig is a simple, modular Camera Rig that allows you to store Camera Positions and "fly" from one to another
/// packed with a lot of options for customizable mouse/touch controls.
/// CamRig can also read Mouse and Touch Input even if it's not attached to any Camera or GameObject.
/// If you use Pincher on mobile Inputs, you won't be able to rotate the camera with your 2 fingers.
/// Make sure you added the nessessary components and have a EventSystem on your Canvas/Scene for UI features.
/// It should technically be working on every other platform (including VR) - but it is not optimzed for that.
/// </summary>
public class MAD_CamRig : MonoBehaviour
{
    public delegate void DepartEventHandler(GameObject unit); //delegate type to be used by the event that starts the flight to another position
    public delegate void ArrivedEventHandler(GameObject unit); //delegate type to be used by the event that ends the flight to another position
    public delegate void ClickEventHandler();

    public bool useDeltaTime = true; // use the normal deltatime rather than the ignoretimeScale
    public bool showRollout_DefaultLimits = true; // only used for external rollout controls
    public bool showRollout_Tools = false;
    public bool showRollout_DisplayOptions = false;
    public bool showRollout_ControlOptions = true;
    public bool showRollout_PosList = true; // only used for external rollout controls
    public bool showRollout_FunctionOverview = true; // only used for external rollout controls

    public float FlightProgress = 0f;
    [Tooltip("flight starts at 0.0 and ends at 1.0")] public float TriggerThreshold = 0.95f;  //if the flight is 95% finished it is considered arrived (very important value)
    public bool inFlight = false; //is it actully flying right now
    public CamPos NowTarget; //the position that the camrig is flying toward/ is heading to
    public bool isSetup = false; // basic setup is completed - turn off for personal setup
    public bool InputLocked = false; //stop all inputs except UI (probably main menu)
    public bool InputLockedinFlight = true; // if you like to exclude cutscenes from ending up in a state where you can control the camrig, but also not see the cutscene because the camrig is not in position yet.
    bool oldLockstate = false;
    public float MouseSpeed = 1f; // multplier for mouse control (useful for custom sliders in the main menu)
    public float ZoomSpeed = 1f; // same as above
    public float PinchMultiplier = 0.5f; // useful for mobile users
    public bool InvertMouse = false; // self explenatory
    public bool PinchInverted = false; // or not
    public bool PinchLocksRotation = false; // prevent rotation and zoom on multitouch
    public float MainDampeningValue = 0.5f; // values to define responsiveness/elasticity
    public float FlightDampeningValue = 0.5f; // same as above
    public float NowDampeningVal; //if you use your own logic to cross fade between the 2
    float DampeningValueChangeSpeed = 0.5f; //cross speed between the 2 
    public Transform ChaseTransform; // if the camrig is supposed to chase a specific target, assigning it here saves a lot of code
    public float LowestPoint; //well..
    public float HighestPoint = 90;
    public float minDistance; //same as above
    public float maxDistance = 10;
    public float minDistanceTarget;
    public float maxDistanceTarget;

    public float HighestPointTarget;
    public float LowestPointTarget;

    public Vector3 TargetPosTarget; //where are the positions we are lerping too?
    public Vector3 TargetPosActual; //where do we apply the movement - very weird, I know. It goes both ways somehow.

    public bool OverrideHeight = false;
    public bool OverrideDistance = false;
    public float LowestPoint_Default; // usual defaults for situations, when all the values are congruent
    public float HighestPoint_Default = 90;
    public float minDistance_Default;
    public float maxDistance_Default = 10;
    public float LeftRightActual = 0; //remeber 2 angles for rotational matters, one of them being the actual one that gets applied over time to the target angle
    public float LeftRightTargetAngle = 0;

    public bool ChaseRotates = true; //if you chase someone, rotate for them
    public float ChaseDampener = 100; //how smooth the dampening from 0 to the one you chase is
    public Vector3 ChaseRotationTarget; //where do we endup rotationally?
    public Color FollowGizmoColor; // for debugging reasons

    [Range(0, 1)] public float UpDownLerpTarget = 0.5f; // represents up/down similiar to the nearfar lerp
    public float UpDownLerpActual; //same story as always, 2 values.. really weird 2 have 2.
    public float RealUpDown = 0f; //same here

    [Range(0, 1)] public float DistanceLerpTarget = 0.5f; //represents Closest/ Farthest Point
    public float DistanceLerpActual; //same
    public float RealDistance = 0f; //the value that is applied to the cameraObject directly

    public float FoVActual; //in Degrees, duh. Not the radians the math actually works with.
    [Range(0f, 160f)] public float FoVTarget; //same

    //A LOT of declarations incomming

    public bool ProtectPositions = true;
    bool LockedByMouse = false;
    bool LockedByTouch = false;

    public Transform myCameraTransform; // which object are we meddling with
    public Camera myCamera; // same as above
    MouseWheelExtension mouseWheelExtension = null; // added after initial release

    #region dampener velocities
    //really important invisible values for smoothdamp functions down the line
    //they keep track of current velocity, so we don't have to.
    float velocityLR;
    float velocityUD;
    float velocityDist;

    float velocityMinDist;
    float velocityMaxDist;
    float velocityHighLimit;
    float velocityLowLimit;

    float velocityDampener;
    float velocityFoV;
    Vector3 velocityTarget;
    Vector3 velocityChaseTarget;
    #endregion

    //yup, its the list
    public List<CamPos> SavedPositions = new List<CamPos>();

    #region <mouse movement values>
    //specific mouse variables, feel free to add more in case of wanting joystick support. 
    //I don't have any gamepads, so I didn't bother checking for that.
    Vector2 Mousedelta;
    Vector2 MouselastPos;
    #endregion

    #region <camera noiser variables>
    public Vector3 NoiseVec = new Vector3(0, 0, 0); //applied at the very end to the rigbodies position
    public float NoiseAmplitude; //how strong the noise is.
    public float NoiseFreq = 0.1f; //how frequent the noise is. think of it like wind/earthquakes
    #endregion

    #region <the experimental automove variables>
    //after a given time, the camrig will move towards a given direction.
    //feel free to implemnt own features like going for an interesting target or an scripted point
    float TimeSinceLastTouch;
    float AutoRotateOffset;
    public float AutoRotateSpeed = 0; // how fast we move to? yeah, its in degrees. wooops -.-
    public float AutoRotateWaitingTime = 3; // how long we should wait until we start
    public float AutoRotAcceleration = 0.01f; //when do we reach the limit, is it at all?- don't try 0f 
    #endregion

    //usual debugging  and gizmo switch
    public bool DrawDebug = false;
    public bool DrawCircle = true;
    public bool DrawFrustrum = true;
    public bool DrawTriangle = true;
    public bool DrawPlane = true;

    //private settings
    private float DebugMoveSpeed = 1f;
    private int[] DebugCorner = new int[2];
    public bool PrintEvents = true;

    public Color FadeColor = new Color(0f, 0f, 0f, 1f); //color at the start - set it up for your needs
    Texture2D fadeTex; //the texture thats between your camera an your scene
    public float FadeTime = 1; // how long do you want it to fade in
    public float IntroWaitingtime = 2; //how long before it starts fading in- in case stuffs still loading
    public float FadeTarget; //target for the cross fade
    public bool fadeAtStart;
    #region <fader variables>


    #endregion


    #region <Flight related variables>

    private float myFlightProgress;
    private float _vel_FlightProgress;
    public int _LastFlightTargetIndex;
    #endregion

    #region Events

    public static event ArrivedEventHandler ArrivedEvent;
    public static void Arrived(MAD_CamRig myCamRig)
    {
        if (myCamRig.PrintEvents) { Debug.Log("Arriving at: " + myCamRig.NowTarget.name + " (" + myCamRig._LastFlightTargetIndex + ")"); }
        myCamRig.inFlight = false;
        if (myCamRig.InputLockedinFlight) { myCamRig.InputLocked = myCamRig.oldLockstate; }

        if (ArrivedEvent != null)
        {
            ArrivedEvent(myCamRig.gameObject);
        }
    }

    public static event DepartEventHandler DepartEvent;
    public static void Departing(MAD_CamRig myCamRig)
    {
        if (myCamRig.PrintEvents) { Debug.Log("Starting Flight to " + myCamRig.NowTarget.name + " (" + myCamRig._LastFlightTargetIndex + ")"); }

        if (DepartEvent != null)
        {
            DepartEvent(myCamRig.gameObject);
        }
    }

    public static event ClickEventHandler UIClicked;
    public static void UIClick()
    {

        if (UIClicked != null)
        {
            UIClicked();
        }
    }

    #endregion

    #region <Editor values>
    //Editor support - just move your camrig in editor and updates will automatically take place.

    public void UpdateChildCam()
    {
        if (myCameraTransform == null)
        {
            myCameraTransform = GetComponentInChildren<Camera>().transform;
        }

        if (myCamera == null)
        {
            myCamera = GetComponentInChildren<Camera>();
        }
    }
    public void SwitchDebugging()
    {
        DrawDebug = !DrawDebug;
    }

    public void OnValidate()
    {
        UpdateChildCam();
        myCamera.fieldOfView = FoVTarget;
        LeftRightActual = LeftRightTargetAngle;
        UpDownLerpActual = UpDownLerpTarget;

        if (OverrideHeight)
        {
            RealUpDown = Mathf.Lerp(LowestPoint, HighestPoint, UpDownLerpActual);
        }
        else
        {
            RealUpDown = Mathf.Lerp(LowestPoint_Default, HighestPoint_Default, UpDownLerpActual);
        }



        transform.eulerAngles = new Vector3(RealUpDown, LeftRightActual, 0f);

        DistanceLerpActual = DistanceLerpTarget;

        if (OverrideDistance)
        {
            RealDistance = Mathf.Lerp(minDistance, maxDistance, DistanceLerpActual);
        }
        else
        {
            RealDistance = Mathf.Lerp(minDistance_Default, maxDistance_Default, DistanceLerpActual);
        }


        myCameraTransform.localPosition = new Vector3(0f, 0f, -RealDistance);
        TargetPosActual = TargetPosTarget;
        transform.position = TargetPosActual;
    }

    /// <summary>
    /// draws the frustum, the orbit circle, the height triangle and the chase target in the scene view once the setup is done
    /// </summary> 
    private void OnDrawGizmos()
    {
        if (isSetup)
        {
            if (DrawFrustrum)
            {
                Gizmos.color = new Color(0f, 0.5f, 1f);
                Gizmos.matrix = Matrix4x4.TRS(myCamera.transform.position, myCamera.transform.rotation, new Vector3(1f, 1f, 1f));
                Gizmos.DrawFrustum(new Vector3(0f, 0f, 0f), myCamera.fieldOfView, RealDistance, 0f, myCamera.aspect);

                Gizmos.color = new Color(0f, 0.5f, 1f, 0.3f);
                Gizmos.matrix = Matrix4x4.TRS(transform.position, myCamera.transform.rotation, new Vector3(1f, 1f, 1f));
                float PlaneHeight = 2f * RealDistance * Mathf.Tan(myCamera.fieldOfView * 0.5f * Mathf.Deg2Rad);
                float PlaneWidth = PlaneHeight * myCamera.aspect;
                Gizmos.DrawCube(new Vector3(0f, 0f, 0f), new Vector3(PlaneWidth, PlaneHeight, 0f));
            }

            if (DrawCircle)
            {
                Gizmos.color = Color.HSVToRGB(0.8f, 1f, 1f);
                float CircleRadius = Vector3.Distance(new Vector3(myCameraTransform.position.x, transform.position.y, myCameraTransform.position.z), transform.position);
                Gizmos.matrix = Matrix4x4.TRS(new Vector3(transform.position.x, 0f, transform.position.z), Quaternion.Euler(0f, transform.rotation.eulerAngles.y, 0f), new Vector3(1f, 0f, 1f));
                Gizmos.DrawWireSphere(Vector3.zero, CircleRadius);
            }

            if (DrawTriangle)
            {
                Gizmos.matrix = Matrix4x4.identity;
                Gizmos.color = Color.HSVToRGB(0.3f, 1f, 1f);
                Gizmos.DrawLine(myCameraTransform.position, new Vector3(myCameraTransform.position.x, 0f, myCameraTransform.position.z));

                if (transform.position.y <= 0f)
                {
                    Gizmos.color = new Color(1f, 0f, 0f);
                    Gizmos.DrawLine(new Vector3(myCameraTransform.position.x, 0f, myCameraTransform.position.z), new Vector3(myCameraTransform.position.x, transform.position.y, myCameraTransform.position.z));
                }

                Gizmos.DrawLine(transform.position, new Vector3(transform.position.x, 0f, transform.position.z));
                Gizmos.DrawLine(transform.position, new Vector3(myCameraTransform.position.x, transform.position.y, myCameraTransform.position.z));
            }

            if (ChaseRotates && ChaseTransform != null && Application.isPlaying)
            {
                Gizmos.color = FollowGizmoColor;
                Gizmos.DrawLine(ChaseTransform.position, ChaseRotationTarget);
                Gizmos.DrawSphere(ChaseRotationTarget, 0.2f);
            }
        }
    }

    #endregion

    #region Functions

    #region unusual functions

    /// <summary>
    /// our UI might be over one of the objects in the camrig, thus we should not use inputs on it, or it would end up bugging out.
    /// (Ie.: Your build controls get filled into the camrig when you intend to build your gaming pc, isntead of zooming to a tennis court in a corner somewhere in the outskirts of barcelona)
    /// </summary> 
    /// <returns></returns>
    private void Awake()
    {
        EnhancedTouchSupport.Enable();
        mouseWheelExtension = GetComponent<MouseWheelExtension>();
        if(mouseWheelExtension == null)
        {
            Debug.LogWarning("Mouse wheel not supported, add MouseWheelExtention component to CamRig to enable mouse wheel support!");
        }
        UpdateChildCam();
        fadeTex = new Texture2D(1, 1);
        if (fadeAtStart)
        {
            FadeColor.a = 1f;
            FadeTarget = 0f;
        }
        else
        {
            FadeColor.a = 0f;
            FadeTarget = 0f;
        }

        oldLockstate = InputLocked;
        myCamera.fieldOfView = FoVTarget;

        StartCoroutine(GoToValue());
        StartCoroutine(RandomNoise());
        StartCoroutine(AutoRotate());
        StartCoroutine(Fader());

    }

    private void OnApplicationQuit()
    {
        Debug.Log("Quitting");
    }

    /// <summary>
    /// Actual Mouse-Manipulator, no physics used, only input change values that are applied later
    /// </summary> 
    /// <returns></returns>
    private void Update()
    {
        #region check UI stuff

        if(Touch.activeTouches.Count > 0)
        {
            foreach (Touch t in Touch.activeTouches)
            {
                if (!LockedByTouch && EventSystem.current.IsPointerOverGameObject(t.touchId))
                {
                    UIClick();
                    LockedByTouch = true;
                    break;
                }
            }
        }
        else if(Mouse.current != null)
        {
            if (Mouse.current.leftButton.isPressed && !LockedByMouse)
            {
                if (EventSystem.current.IsPointerOverGameObject())
                {
                    LockedByMouse = true;
                    UIClick();
                }
            }
        }

        if(Mouse.current != null)
        {
            if (!Mouse.current.leftButton.isPressed)
            {
                LockedByMouse = false;
            }
        }       

        if (Touch.activeTouches.Count == 0)
        {
            LockedByTouch = false;
        }


        if (LockedByMouse || LockedByTouch)
        {
            return;
        }



        #endregion

        #region mouse zooming


        float actualZoomSpeed = ZoomSpeed;
        if (InputLocked) { actualZoomSpeed = 0f; }

        if (mouseWheelExtension != null)
        {
            DistanceLerpTarget -= mouseWheelExtension.ReadMouseWheelValue().y * actualZoomSpeed * 2f;
        }
        else
        {
            DistanceLerpTarget -= 0f * actualZoomSpeed * 2f;
        }

        DistanceLerpTarget = Mathf.Clamp01(DistanceLerpTarget);

        #endregion

        #region mobile Pinch Zoom
        Pincher();
        #endregion

        #region mouse camrotation
        if (!PinchLocksRotation)
        {
            #region touch support
            if (Touch.activeTouches.Count == 1)
            {
                Touch actualTouch = Touch.activeTouches[0];
                Mousedelta = actualTouch.delta;
                Mousedelta.x = Mousedelta.x / Screen.width;
                Mousedelta.y = Mousedelta.y / Screen.height;

                if (!InvertMouse)
                {
                    Mousedelta.Scale(new Vector3(-1, -1, -1));
                }

                float ActualMouseSpeed = MouseSpeed;

                if (InputLocked) { ActualMouseSpeed = 0f; }

                LeftRightTargetAngle += Mousedelta.x * ActualMouseSpeed * 100f * -1f * 5f;
                UpDownLerpTarget += Mousedelta.y * ActualMouseSpeed * 5f;
                UpDownLerpTarget = Mathf.Clamp01(UpDownLerpTarget);

                MouselastPos = Pointer.current.position.ReadValue();
                TimeSinceLastTouch = 0f;
            }
            #endregion


            #region mouse support
            if (Mouse.current != null) {
                if (Mouse.current.leftButton.wasPressedThisFrame)
                {
                    MouselastPos = Mouse.current.position.ReadValue();
                    TimeSinceLastTouch = 0f;
                    return;
                }

            }

            if (Mouse.current != null) {
                if (Mouse.current.leftButton.isPressed)
                {
                    Mousedelta = Pointer.current.position.ReadValue() - MouselastPos;
                    Mousedelta.x = Mousedelta.x / Screen.width;
                    Mousedelta.y = Mousedelta.y / Screen.height;



                    if (!InvertMouse)
                    {
                        Mousedelta.Scale(new Vector3(-1, -1, -1));
                    }

                    float ActualMouseSpeed = MouseSpeed;
                    if (InputLocked) ActualMouseSpeed = 0f;
                    LeftRightTargetAngle += Mousedelta.x * ActualMouseSpeed * 100f * -1f * 5f;
                    UpDownLerpTarget += Mousedelta.y * ActualMouseSpeed * 5f;
                    UpDownLerpTarget = Mathf.Clamp01(UpDownLerpTarget);

                    MouselastPos = Pointer.current.position.ReadValue();
                    TimeSinceLastTouch = 0f;
                }
            }
        }
        #endregion

        #endregion
    }

    void Pincher()
    {
        if (Touch.activeTouches.Count >= 2)
        {
            PinchLocksRotation = true;

            // Second point because its simpler to access :)
            Touch secondPoint = Touch.activeTouches[0];

            // Fist touch because its simpler to access :)
            Touch firstPoint = Touch.activeTouches[1];

            // Find the position in the previous frame of each touch.
            Vector2 firstPointOldPos = secondPoint.screenPosition - secondPoint.delta;
            Vector2 secondPointOldPos = firstPoint.screenPosition - firstPoint.delta;

            // Find the magnitude of the vector (the distance) between the touches in each frame.
            float oldTouchDistance = (firstPointOldPos - secondPointOldPos).magnitude;
            float touchDistance = (secondPoint.screenPosition - firstPoint.screenPosition).magnitude;

            // Find the difference in the distances between each frame, as a share of the screen height.
            float pinchAmount = (oldTouchDistance - touchDistance) / Screen.height;
            if (PinchInverted)
            {
                pinchAmount *= -1f;
            }
            pinchAmount *= PinchMultiplier;
            if (InputLocked) { pinchAmount = 0f; }

            DistanceLerpTarget = Mathf.Clamp01(DistanceLerpTarget + pinchAmount);

            TimeSinceLastTouch = 0f;

        }
        else
        {
            PinchLocksRotation = false;
        }
    }

    #endregion

    #region <used for randomized offsets>
    /// <summary>
    /// default unity function, creates a perlin noise for "wind" or "earthquake" behavior
    /// </summary> 
    /// <returns></returns>
    IEnumerator RandomNoise()
    {
        while (true)
        {
            NoiseVec.x = Mathf.PerlinNoise(Time.time * NoiseFreq, Time.time * NoiseFreq);
            NoiseVec.y = Mathf.PerlinNoise(0, Time.time * NoiseFreq);
            NoiseVec.z = Mathf.PerlinNoise(Time.time * NoiseFreq, 0);
            NoiseVec *= NoiseAmplitude;

            yield return null;
        }
    }

    #endregion

    public bool GetFlightState()
    {
        Debug.Log("FlightState: " + inFlight);
        return inFlight;
    }

    public float GetTimeSinceLastInput()
    {
        Debug.Log("Time since last Input: " + TimeSinceLastTouch);
        return TimeSinceLastTouch;
    }

    float FixOverSpin(float Start, float Target)
    {
        if (Mathf.Abs(Start - Target) > 180f)
        {

            if (Start >= Target)
            {
                Target += 360;
            }
            else
            {
                Target -= 360;
            }
            Target = FixOverSpin(Start, Target);

            return Target;

        }
        else
        {

            return Target;
        }

    }

    /// <summary>
    /// it works
    /// </summary> 
    /// <returns></returns>
    public void Input_Disable()
    {
        InputLocked = true;
    }
    /// <summary>
    /// it does work, I checked twice
    /// </summary> 
    /// <returns></returns>
    public void Input_Enable()
    {
        InputLocked = false;
    }


    #region <savetolist>

    #region <Load Position>
    /// <summary>
    /// solely used for loading on startup or on events
    /// </summary> 
    /// <returns></returns>
    public void LoadPosition(CamPos SavedCamPos, bool ForceSkip = false, int _PosIndex = -1)
    {

        NowTarget = SavedCamPos;

        if (_PosIndex == -1)
        {
            for (int i = 0; i < SavedPositions.Count; i++)
            {
                if (SavedPositions[i].name == SavedCamPos.name)
                {
                    _LastFlightTargetIndex = i;
                    break;
                }
            }
        }
        else
        {
            _LastFlightTargetIndex = _PosIndex;
        }


        Departing(this);

        if (InputLockedinFlight && !inFlight)
        {
            oldLockstate = InputLocked;
            InputLocked = true;
        }

        TimeSinceLastTouch = 0f;

        ChaseRotates = SavedCamPos.ChaseRotate;
        if (SavedCamPos.isTransformTarget && SavedCamPos.TargetTransform != null)
        {
            ChaseTransform = SavedCamPos.TargetTransform;
        }
        else
        {
            ChaseTransform = null;
        }

        TargetPosTarget = SavedCamPos.MainTargetPos;
        LeftRightTargetAngle = SavedCamPos.LeftRightAngle;
        UpDownLerpTarget = SavedCamPos.UpDownRatio;
        DistanceLerpTarget = SavedCamPos.NearFarRatio;
        FoVTarget = SavedCamPos.FoV;

        OverrideHeight = SavedCamPos.OverrideHeight;

        if (OverrideHeight)
        {
            LowestPointTarget = SavedCamPos.Limit_low;
            HighestPointTarget = SavedCamPos.Limit_high;
        }
        else
        {
            LowestPointTarget = LowestPoint_Default;
            HighestPointTarget = HighestPoint_Default;
        }

        OverrideDistance = SavedCamPos.OverrideDistance;

        if (OverrideDistance)
        {
            minDistanceTarget = SavedCamPos.Limit_close;
            maxDistanceTarget = SavedCamPos.Limit_far;
        }
        else
        {
            minDistanceTarget = minDistance_Default;
            maxDistanceTarget = maxDistance_Default;
        }

        inFlight = true;
        myFlightProgress = 0f;


        LeftRightTargetAngle = FixOverSpin(LeftRightActual, LeftRightTargetAngle);

        if (!Application.isPlaying | ForceSkip)
        {
            transform.position = TargetPosActual = TargetPosTarget;

            if (ChaseTransform != null)
            {
                TargetPosTarget = TargetPosActual = transform.position = ChaseTransform.position;
            }

            FoVActual = FoVTarget;

            myCamera.fieldOfView = FoVTarget;
            LowestPoint = LowestPointTarget;
            HighestPoint = HighestPointTarget;
            minDistance = minDistanceTarget;
            maxDistance = maxDistanceTarget;
            DistanceLerpActual = DistanceLerpTarget;

            RealDistance = Mathf.Lerp(minDistance, maxDistance, DistanceLerpTarget);


            myCameraTransform.localPosition = new Vector3(0f, 0f, -RealDistance);

            LeftRightActual = LeftRightTargetAngle;
            UpDownLerpActual = UpDownLerpTarget;

            RealUpDown = Mathf.Lerp(LowestPoint, HighestPoint, UpDownLerpTarget);

            transform.eulerAngles = new Vector3(RealUpDown, LeftRightActual, 0f);
        }
    }
    /// <summary>
    /// used on UI-Buttons - but can be called on anything, really. 
    /// Just put the positionname as a text child to your gameobject and call this function.
    /// If you don't wanna use Stuff like ~ (text) ~ on your buttons you should type in the positionname you are looking for.
    /// </summary> 
    /// <returns></returns>
    public void LoadPosition()
    {
        string PosName = EventSystem.current.currentSelectedGameObject.GetComponentInChildren<UnityEngine.UI.Text>()?.text;

        if (PosName != null)
        {
            bool foundone = false;
            foreach (CamPos po in SavedPositions)
            {
                if (po.name == PosName)
                {
                    foundone = true;
                    LoadPosition(po.name);
                }
            }
            if (!foundone)
            {
                Debug.Log("No Position found. Buttontext: " + PosName);
            }
        }
        else
        {
            Debug.Log("Found no Button Text as a child of " + EventSystem.current.currentSelectedGameObject.name);
        }
    }
    /// <summary>
    /// previous function loads this if it found a match with the provided position name.
    /// </summary> 
    /// <returns></returns>
    public void LoadPosition(string PosName)
    {
        for (int i = 0; i < SavedPositions.Count; i++)
        {
            if (SavedPositions[i].name == PosName)
            {
                _LastFlightTargetIndex = i;
                LoadPosition(SavedPositions[i]);

            }
        }
    }
    /// <summary>
    /// if you know the index of the position in the list (slightly unsafe if the list gets rearranged, ie. when positions are assigned to buttons in order for title-screens, main menus, etc..)
    /// </summary> 
    /// <returns></returns>
    public void LoadPosition(int CamPosIndex)
    {

        if (CamPosIndex >= SavedPositions.Count)
        {
            CamPosIndex = 0;
            Debug.Log("Invalid Cam Position Index.");
        }
        if (SavedPositions[CamPosIndex] != null)
        {
            _LastFlightTargetIndex = CamPosIndex;
            LoadPosition(SavedPositions[CamPosIndex], false, CamPosIndex);

        }
        else
        {
            Debug.Log("No valid Position to load");
        }

    }

    #endregion

    #region <Save Position>
    /// <summary>
    /// save the position of your camrig and present everything with the name you like (recommendation: use name of your character + debug if you wanna do stuff yourself, like making a title screen. You can also use the format charactername + number. That works good.
    /// </summary> 
    /// <returns></returns>
    public void SaveToPositionList(string name = "New Position")
    {
        SavedPositions.Add(new CamPos(name, transform.position, LeftRightActual, UpDownLerpActual, DistanceLerpActual, myCamera.fieldOfView, LowestPoint, HighestPoint, minDistance, maxDistance, OverrideHeight, OverrideDistance));
    }
    /// <summary>
    /// if you still know the index of the position (in your list) you can overrite it by also providing its index as the 1.
    /// </summary> 
    /// <returns></returns>
    public void SaveToPositionList(int Index, string name = "New Position")
    {
        SavedPositions[Index] = new CamPos(name, transform.position, LeftRightActual, UpDownLerpActual, DistanceLerpActual, myCamera.fieldOfView, LowestPoint, HighestPoint, minDistance, maxDistance, OverrideHeight, OverrideDistance);
    }
    /// <summary>
    /// changes Camerapositions in their order of appearance - I recommend it to give your buttons the flexibility to change on debug without touching too much unity
    /// </summary> 
    /// <returns></returns>
    public void ReorderList(int SwitchIndex1, int SwitchIndex2)
    {
        CamPos tmp = SavedPositions[SwitchIndex1];
        SavedPositions[SwitchIndex1] = SavedPositions[SwitchIndex2];
        SavedPositions[SwitchIndex2] = tmp;
    }
    #endregion
    #endregion

    public void FadeUp()
    {
        FadeTarget = 0f;
    }
    public void FadeDown()
    {
        FadeTarget = 1f;
    }



    private void OnGUI()
    {
        Color oldColor = GUI.color;
        GUI.color = FadeColor;
        fadeTex.SetPixel(1, 1, Color.black);
        GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), fadeTex);
        GUI.color = oldColor;


        #region debugging
        if (DrawDebug)
        {
            GUIStyle RegularText = new GUIStyle();
            RegularText.fontSize = (int)(12 * Screen.width / 1920);
            RegularText.normal.textColor = Color.white;
            RegularText.alignment = TextAnchor.UpperLeft;


            Rect BackgroundRect = new Rect(Screen.width / 3 * DebugCorner[0], Screen.height / 3 * DebugCorner[1], Screen.width / 3, Screen.height / 3);
            GUI.Box(BackgroundRect, "");

            GUI.Label(BackgroundRect, (@"
    Show/Hide this menu: Numpad Enter
    Move this menu: Numpad Divide
    X-Axis: Numpad 4-6
    Y-Axis: Numpad 8-2
    Z-Axis: Numpad 1-3
    Rotation Up/Down: Numpad 7-9
    Rotation Left/Right: Numpad 0-Comma
    Distance: Numpad Plus-Minus
    Destry UI (For Screenshots): Numpad 5

    DoF:
    On/Off: Ende
    Reset Distance: Pos1
    Focus Distance +/-: Bildauf / Bildab
    Focal Length +/-: einf / entf

    Screenshot: Rollen (nur im Editor)
"), RegularText);

            if (LockedByMouse)
            {
                GUIStyle BackgroundLockText = new GUIStyle();
                BackgroundLockText.fontSize = (int)(20 * Screen.width / 1920);
                BackgroundLockText.normal.textColor = Color.red;
                BackgroundLockText.alignment = TextAnchor.UpperLeft;
                GUI.Label(new Rect(0f, 0f, 250, 250), "UI locked by mouse", BackgroundLockText);
            }

            if (LockedByTouch)
            {
                GUIStyle BackgroundLockText = new GUIStyle();
                BackgroundLockText.fontSize = (int)(20 * Screen.width / 1920);
                BackgroundLockText.normal.textColor = Color.red;
                BackgroundLockText.alignment = TextAnchor.UpperLeft;
                GUI.Label(new Rect(0f, 0f, 250, 250), "UI locked by touch", BackgroundLockText);
            }

        }

        #endregion

    }

    IEnumerator Fader()
    {
        float FadeVel = 0f;
        while (Time.time <= IntroWaitingtime)
        {
            yield return null;
        }
        while (true)
        {
            FadeColor.a = Mathf.SmoothDamp(FadeColor.a, FadeTarget, ref FadeVel, FadeTime);
            yield return null;
        }
    }

    IEnumerator AutoRotate()
    {
        while (true)
        {
            if (TimeSinceLastTouch >= AutoRotateWaitingTime)
            {
                AutoRotateOffset += AutoRotAcceleration * Time.deltaTime;
                AutoRotateOffset = Mathf.Clamp(AutoRotateOffset, 0, AutoRotateSpeed);
            }
            else
            {
                AutoRotateOffset = 0f;
                TimeSinceLastTouch += Time.deltaTime;
            }

            yield return null;
        }
    }

    /// <summary>
    /// ..big one
    /// </summary> 
    /// <returns></returns>

    IEnumerator GoToValue()
    {
        while (true)
        {
            float targetDampening;

            if (inFlight)
            {
                targetDampening = FlightDampeningValue;
            }
            else
            {
                targetDampening = MainDampeningValue;
            }
            NowDampeningVal = Mathf.SmoothDamp(NowDampeningVal, targetDampening, ref velocityDampener, DampeningValueChangeSpeed);

            #region FoV

            FoVActual = Mathf.SmoothDamp(FoVActual, FoVTarget, ref velocityFoV, NowDampeningVal);
            myCamera.fieldOfView = FoVActual;

            #endregion

            #region ChaseRotation
            if (ChaseRotates && ChaseTransform != null)
            {

                ChaseRotationTarget.y = ChaseTransform.position.y;
                ChaseRotationTarget = Vector3.SmoothDamp(ChaseRotationTarget, ChaseTransform.position, ref velocityChaseTarget, ChaseDampener);
                float newAngle = Vector3.Angle(Vector3.forward, ChaseTransform.position - ChaseRotationTarget);
                if (ChaseTransform.position.x <= ChaseRotationTarget.x)
                {
                    newAngle *= -1;
                }
                if (Vector3.Distance(ChaseRotationTarget, ChaseTransform.position) >= 1)
                {
                    LeftRightTargetAngle = FixOverSpin(LeftRightTargetAngle, newAngle);
                    FollowGizmoColor = new Color(0.0f, 0.0f, 1.0f);
                }
                else
                {
                    FollowGizmoColor = new Color(1.0f, 0.0f, 0.0f);
                }

            }
            #endregion

            #region LeftRight
            LeftRightActual = Mathf.SmoothDamp(LeftRightActual, LeftRightTargetAngle, ref velocityLR, NowDampeningVal);
            #endregion

            #region UpDown 
            UpDownLerpActual = Mathf.SmoothDamp(UpDownLerpActual, UpDownLerpTarget, ref velocityUD, NowDampeningVal);

            RealUpDown = Mathf.Lerp(LowestPoint, HighestPoint, UpDownLerpActual);

            transform.eulerAngles = new Vector3(RealUpDown, LeftRightActual, 0f);

            #endregion

            #region NearFar

            DistanceLerpActual = Mathf.SmoothDamp(DistanceLerpActual, DistanceLerpTarget, ref velocityDist, NowDampeningVal);

            RealDistance = Mathf.Lerp(minDistance, maxDistance, DistanceLerpActual);

            myCameraTransform.localPosition = new Vector3(0f, 0f, -RealDistance);

            minDistance = Mathf.SmoothDamp(minDistance, minDistanceTarget, ref velocityMinDist, NowDampeningVal);
            maxDistance = Mathf.SmoothDamp(maxDistance, maxDistanceTarget, ref velocityMaxDist, NowDampeningVal);
            HighestPoint = Mathf.SmoothDamp(HighestPoint, HighestPointTarget, ref velocityHighLimit, NowDampeningVal);
            LowestPoint = Mathf.SmoothDamp(LowestPoint, LowestPointTarget, ref velocityLowLimit, NowDampeningVal);

            #endregion

            #region target

            if (ChaseTransform != null)
            {
                TargetPosTarget = ChaseTransform.position;
            }

            TargetPosActual = Vector3.SmoothDamp(TargetPosActual, TargetPosTarget, ref velocityTarget, NowDampeningVal);
            transform.position = TargetPosActual;
            transform.position += NoiseVec;

            #endregion

            LeftRightTargetAngle += AutoRotateOffset;
            myFlightProgress = Mathf.SmoothDamp(myFlightProgress, 1f, ref _vel_FlightProgress, NowDampeningVal);


            if (inFlight && myFlightProgress > TriggerThreshold)
            {
                Arrived(this);
            }

            yield return null;
        }


    }

    /// <summary>
    /// Taking the camposition into account, distance and left/right angle, this function returns the position the camerapiviot is located at
    /// </summary> 
    /// <returns></returns>
    Vector3 GetTargetPosition()
    {
        GameObject Center = new GameObject();
        Center.transform.position = TargetPosTarget;

        if (ChaseTransform != null)
        {
            Center.transform.position = ChaseTransform.position;
        }

        float FlightUpDownHeight = Mathf.Lerp(LowestPointTarget, HighestPointTarget, UpDownLerpTarget);

        Center.transform.eulerAngles = new Vector3(FlightUpDownHeight, LeftRightTargetAngle, 0f);

        float TargetDistance = Mathf.Lerp(minDistanceTarget, maxDistanceTarget, DistanceLerpTarget);



        GameObject TargetPoint = new GameObject()
        {
            transform =
            {
                parent = Center.transform,
                localPosition = new Vector3(0f, 0f, -TargetDistance),
            }
        };

        Vector3 resultPos = TargetPoint.transform.position;
        Destroy(TargetPoint);
        Destroy(Center);

        return resultPos;

    }

    public void SetControlSensibility(float _newValue)
    {
        MouseSpeed = _newValue;
        ZoomSpeed = _newValue;
        PinchMultiplier = 0.5f * _newValue;
    }

    #endregion

}
