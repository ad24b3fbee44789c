using System.Collections;
using System.Collections.Generic;
using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.InputSystem.LowLevel;

/// <summary>
/// This class is responsible for controlling the cameras and switching between different views.
/// </summary>
public class CameraController : MonoBehaviour
{
    /// <summary>
    /// The transform of the state driven camera.
    /// </summary>
    [SerializeField]
    private Transform stateDrivenCamera;

    /// <summary>
    /// The cinemachine state driven camera.
    /// </summary>
    private CinemachineStateDrivenCamera cmStateDrivenCamera;

    /// <summary>
    /// The views that the camera can switch between.
    /// </summary>
    [HideInInspector]
    public MView[] views;

    /// <summary>
    /// List of all the cameras that are being used while in play mode and being controlled by the Views script.
    /// </summary>
    private List<CinemachineFreeLook> cameraViews = new List<CinemachineFreeLook>();

    /// <summary>
    /// Whether to draw the debug UI to select different camera perspectives.
    /// </summary>
    [HideInInspector]
    public bool drawDebugUi;

    /// <summary>
    /// A singleton instance of the camera controller.
    /// </summary>
    public static CameraController Instance { get; private set; }

    /// <summary>
    /// The prefab data that is used to create new cinemachine free look cameras.
    /// </summary>
    [SerializeField]
    private GameObject viewPrefab;

    /// <summary>
    /// The animator which plays each camera view state.
    /// </summary>
    [SerializeField]
    private Animator targetAnimator;

    /// <summary>
    /// The speed of the auto-rotation in degrees per second.
    /// </summary>
    [SerializeField]
    private float autoRotateSpeed = 1f;

    /// <summary>
    /// The time in seconds to delay before starting auto-rotation.
    /// </summary>
    [SerializeField]
    private float autoRotateDelay = 5f;

    /// <summary>
    /// Whether to autorotate camera view when no user touch/click events are registered for a while
    /// </summary>
    [SerializeField]
    private bool autorotate;

    /// <summary>
    /// Whether the camera is currently autorotating.
    /// </summary>
    private bool isAutoRotating;

    /// <summary>
    /// Whether the focal shift offset is active.
    /// </summary>
    private bool isOffsetActive;

    /// <summary>
    /// Reference to the coroutine that triggers autorotate.
    /// </summary>
    private Coroutine inactivityCoroutine;

    /// <summary>
    /// The companion script that controls the camera movement.
    /// </summary>
    private OrbitCamera orbitCamera;

    /// <summary>
    /// The camera rig that was saved while autorotate takes over the camera movement.
    /// </summary>
    private CinemachineFreeLook savedView;

    /// <summary>
    /// Unity's Awake method.
    /// </summary>
    private void Awake()
    {
        // Assigned before any view is built, so the static accessor is set by the time other
        // scripts look it up; a second controller would overwrite it.
        Instance = this;

        // The order of views fixes the order of cameraViews, and ChangeCamera relies on both lists
        // sharing the same index for the same view.
        foreach (MView view in views)
        {
            GameObject go = Instantiate(viewPrefab, view.transform.position, view.transform.rotation, stateDrivenCamera);
            SetStateDrivenCameraView(go, view);
        }

        // Auto-rotation only ever drives the first view's rig, so there must be at least one view
        // or this indexing throws.
        orbitCamera = cameraViews[0].gameObject.AddComponent<OrbitCamera>();
        // The orbit speed is given in degrees per second and is added straight onto the X axis
        // value each frame.
        orbitCamera.maxRotationSpeed = autoRotateSpeed;

        // Get the CinemachineStateDrivenCamera component from the transform
        cmStateDrivenCamera = stateDrivenCamera.GetComponent<CinemachineStateDrivenCamera>();
        // Reading ChildCameras looks up the child rigs created above before the instruction list
        // is rebuilt.
        _ = cmStateDrivenCamera.ChildCameras;
        CinemachineStateDrivenCamera.Instruction[] instructions = cmStateDrivenCamera.m_Instructions;
        List<CinemachineStateDrivenCamera.Instruction> newInstructions = new List<CinemachineStateDrivenCamera.Instruction>(instructions);

        // Adding in each controllable CM FreeLook Camera here since they aren't added by default for some reason
        foreach (CinemachineFreeLook cam in cameraViews)
        {
            // The state name must match an animator state named after the view, because
            // ChangeCamera cross-fades to that state by the camera's name.
            string stateName = "Base Layer." + cam.name;
            CinemachineStateDrivenCamera.Instruction instruction = new CinemachineStateDrivenCamera.Instruction
            {
                m_FullHash = Animator.StringToHash(stateName),
                m_VirtualCamera = cam
            };

            newInstructions.Add(instruction);
        }

        // disable and enable to force CM camera to sync with what we set
        cmStateDrivenCamera.m_Instructions = newInstructions.ToArray();
        // Toggling the component off and on makes the state driven camera take up the new
        // instruction array.
        cmStateDrivenCamera.enabled = false;
        cmStateDrivenCamera.enabled = true;

        // Only subscribed when autorotate is set, so the countdown starts at the first input
        // event, not at load.
        if (autorotate)
        {
            // Fires for every input event of every device, so each movement or key restarts the
            // countdown.
            InputSystem.onEvent += OnUserActivity;
        }
    }

    /// <summary>
    /// The callback for when user activity happens. Stops autorotate and restarts the inactivity timer.
    /// </summary>
    /// <param name="eventPtr">The event pointer.</param>
    /// <param name="device">The input device.</param>
    private void OnUserActivity(InputEventPtr eventPtr, InputDevice device)
    {
        // Stops first so the saved view is restored before a new countdown can start auto-rotation
        // again.
        if (isAutoRotating)
        {
            StopAutoRotate();
        }
        StartInactivityTimer();
    }

    /// <summary>
    /// Starts the inactivity timer.
    /// </summary>
    private void StartInactivityTimer()
    {
        if (inactivityCoroutine != null)
        {
            StopCoroutine(inactivityCoroutine);
        }
        inactivityCoroutine = StartCoroutine(InactivityCountdown());
    }

    /// <summary>
    /// Counts down the inactivity timer.
    /// </summary>
    /// <returns>The IEnumerator for the inactivity countdown.</returns>
    private IEnumerator InactivityCountdown()
    {
        yield return new WaitForSeconds(autoRotateDelay);
        StartAutoRotate();
    }

    /// <summary>
    /// Tells the auto rotate companion script to take control of the camera movement.
    /// </summary>
    private void StartAutoRotate()
    {
        isAutoRotating = true;
        Debug.Log("Auto-rotate started.");

        // This cast assumes every live child is a free look rig; anything else would make it
        // throw.
        savedView = (CinemachineFreeLook)cmStateDrivenCamera.LiveChild;
        // Auto-rotation always switches to the first view, and the view in use is restored when
        // input comes back.
        ChangeCamera(cameraViews[0]);

        orbitCamera.StartRotation();
    }

    /// <summary>
    /// Tells the auto rotate companion script to stop and gives back control of the camera movement
    /// </summary>
    private void StopAutoRotate()
    {
        isAutoRotating = false;
        Debug.Log("Auto-rotate stopped.");

        orbitCamera.StopRotation();
        // Returns to the view that was live when auto-rotation began.
        ChangeCamera(savedView);
    }

    /// <summary>
    /// Instantiates and sets up the parameters of the camera rig.
    /// </summary>
    /// <param name="go">The game objet with the camera rig attached.</param>
    /// <param name="view">The view associated with the param go.</param>
    private void SetStateDrivenCameraView(GameObject go, MView view)
    {
        go.name = view.viewName;

        // get the cinemachine component
        CinemachineFreeLook freeLook = go.GetComponent<CinemachineFreeLook>();

        // make an empty gameobject and place it in space to act as target for orbit around / aim at
        GameObject tgo = new GameObject("Target_" + view.name);
        // For example, a view at the origin facing +Z with a targetDistance of 5 gets its orbit
        // target at (0, 0, 5).
        tgo.transform.position = view.transform.position + (view.transform.forward * view.targetDistance);
        // Parenting the target under the state driven camera keeps it under the same parent as the
        // rigs.
        tgo.transform.parent = stateDrivenCamera;           // move the gameobject inside thstateDrivenCamera so it will be disabled on view change

        freeLook.m_LookAt = tgo.transform;
        freeLook.m_Follow = tgo.transform;

        // set the camera rig parameters
        view.CalculateRigs(view.percent);
        freeLook.m_Orbits[0].m_Height = view.topRig.height;
        // Orbits 0, 1 and 2 are the top, middle and bottom rigs.
        freeLook.m_Orbits[0].m_Radius = view.topRig.radius;
        freeLook.m_Orbits[1].m_Height = view.middleRig.height;
        freeLook.m_Orbits[1].m_Radius = view.middleRig.radius;
        freeLook.m_Orbits[2].m_Height = view.bottomRig.height;
        freeLook.m_Orbits[2].m_Radius = view.bottomRig.radius;
        // The value named focalLength is written to the vertical field of view in degrees.
        freeLook.m_Lens.FieldOfView = view.focalLength;
        freeLook.m_Lens.LensShift = view.focalShift;

        // Pass in focalShiftOffset into the component too for later use in-game
        freeLook.GetComponent<FocalShiftOffsetInput>().focalShiftOffset = view.focalShiftOffset;

        // force the camera into place (otherwise it lags)
        freeLook.ForceCameraPosition(view.transform.position, view.transform.rotation);

        // add the camera to the camera list
        cameraViews.Add(freeLook);

        // set angular limit
        FreeLookInput freeLookInput = go.GetComponent<FreeLookInput>();
        // Views whose prefab lacks FreeLookInput keep their rotation without any angle limit.
        if (freeLookInput != null)
        {
            freeLookInput.maxAngle = view.angularLimit;
        }
    }

    /// <summary>
    /// Changes the camera to the specified view.
    /// </summary>
    /// <param name="view">The view to change the camera to.</param>
    private void ChangeCamera(CinemachineFreeLook view)
    {
        // Switching to the rig that is already live is ignored, so its current orbit position is
        // kept.
        if (view == (CinemachineFreeLook)cmStateDrivenCamera.LiveChild)
        {
            return;
        }

        // reset camera with new view settings
        MView targetView = views[cameraViews.IndexOf(view)];
        view.ForceCameraPosition(targetView.transform.position, targetView.transform.rotation);

        // play the animation to change the camera
        targetAnimator.CrossFade(view.name, 0);
    }

    /// <summary>
    /// Changes the camera to the view associated with the specified name.
    /// </summary>
    /// <param name="name">The name of the view to change the camera to.</param>
    /// <returns>Whether a view with the given name was found.</returns>
    public bool ChangeCameraView(string name)
    {
        foreach (CinemachineFreeLook view in cameraViews)
        {
            if (view.name == name)
            {
                ChangeCamera(view);
                return true;
            }
        }

        return false;
    }

    /// <summary>
    /// Changes the camera to the view associated with the specified index.
    /// </summary>
    /// <param name="index">The index of the view to change the camera to.</param>
    /// <returns>Whether the index was within the list of views.</returns>
    public bool ChangeCameraView(int index)
    {
        if (index >= 0 && index < cameraViews.Count)
        {
            ChangeCamera(cameraViews[index]);
            return true;
        }

        return false;
    }

    /// <summary>
    /// Updates the focal shift offset to off-right (activated) or original (otherwise).
    /// </summary>
    /// <param name="shouldActivate">Whether to activate the offset or not.</param>
    public void ActivateOffset(bool shouldActivate)
    {
        isOffsetActive = shouldActivate;

        foreach (CinemachineFreeLook freeLook in cameraViews)
        {
            FocalShiftOffsetInput focalShiftOffsetInput = freeLook.VirtualCameraGameObject.GetComponent<FocalShiftOffsetInput>();
            PanInput panInput = freeLook.VirtualCameraGameObject.GetComponent<PanInput>();
            if (panInput != null && focalShiftOffsetInput != null)
            {
                // The pan reset target moves together with the offset, so ending a pan returns to
                // the shifted framing and not to the unshifted one.
                panInput.originalFocalShift = isOffsetActive
                    ? focalShiftOffsetInput.originalFocalShift + focalShiftOffsetInput.focalShiftOffset
                    : focalShiftOffsetInput.originalFocalShift;
            }

            if (focalShiftOffsetInput != null)
            {
                focalShiftOffsetInput.ActivateOffset(shouldActivate);
            }
        }
    }

    private void OnEnable()
    {
        if (autorotate)
        {
            // Awake has subscribed already, so the old subscription is removed first; after an
            // OnDisable this subscribes again.
            InputSystem.onEvent -= OnUserActivity;
            InputSystem.onEvent += OnUserActivity;
        }
    }

    private void OnDisable()
    {
        if (autorotate)
        {
            // Unsubscribes only when autorotate was set, matching the subscribes in Awake and
            // OnEnable.
            InputSystem.onEvent -= OnUserActivity;
        }

        if (inactivityCoroutine != null)
        {
            StopCoroutine(inactivityCoroutine);
        }
    }

    /// <summary>
    /// Unity's OnGUI method.
    /// </summary>
    private void OnGUI()
    {
        // build our debug ui at runtime
        if (drawDebugUi)
        {
            GUIStyle buttonStyle = new GUIStyle(GUI.skin.button);
            buttonStyle.fontSize = 20;

            foreach (CinemachineFreeLook view in cameraViews)
            {
                if (GUILayout.Button(view.name, buttonStyle, GUILayout.Width(300), GUILayout.Height(50)))
                {
                    ChangeCamera(view);
                }
            }

            GUIStyle toggleStyle = new GUIStyle(GUI.skin.toggle);
            toggleStyle.fontSize = 20;
            toggleStyle.normal.textColor = Color.black;
            // The toggle is drawn every GUI pass, and ActivateOffset runs only when its value
            // actually changes.
            bool shouldOffset = GUILayout.Toggle(isOffsetActive, "Activate Offset", toggleStyle, GUILayout.Width(300), GUILayout.Height(50));
            if (shouldOffset != isOffsetActive)
            {
                ActivateOffset(shouldOffset);
            }
        }
    }
}
