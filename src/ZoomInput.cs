/*
 * Zooms a Cinemachine FreeLook camera by scaling the radii of its three orbits, taking mouse-wheel
 * input in Update and two-finger pinches in FixedUpdate. Both run only while this camera is the
 * live child of the parent state-driven camera. Both inputs go through AdjustZoom, which sets a
 * target radius for each orbit, clamped between min and max percentages of the radii read at
 * Start. FixedUpdate then eases each actual radius toward its target with SmoothDamp. While two
 * fingers are down, the camera's look input action is disabled so the pinch does not also orbit
 * the camera.
 */
using UnityEngine;
using Cinemachine;
using UnityEngine.InputSystem;

public class ZoomInput : MonoBehaviour
{
    public float zoomSpeed = 10f;
    public float mouseZoomMultiplier = 0.1f;
    public float touchPinchMultiplier = 10f;
    public float minZoomPercentage = 0.75f;
    public float maxZoomPercentage = 1.25f;

    private CinemachineFreeLook cinemachineFreeLook;
    private CinemachineStateDrivenCamera cmStateDrivenCamera;
    private CinemachineInputProvider inputProvider;
    private InputActionReference camInputAction;

    private Vector3 originalOrbit;
    private Vector2 touch0Position;
    private Vector2 touch1Position;
    private Vector2 previousPinchDistance = Vector2.zero;
    private Vector2 currentPinchDistance;
    private bool isPinching = false;
    private float pinchZoomFactor;
    private float mouseZoom;
    private float multiplier;
    private float[] targetRadius;
    private float[] velocity;

    private float smoothTime = 0.3f; // Fixed smooth time for zooming

    void Start()
    {
        inputProvider = GetComponent<CinemachineInputProvider>();
        camInputAction = inputProvider.XYAxis;
        cinemachineFreeLook = GetComponent<CinemachineFreeLook>();
        cmStateDrivenCamera = GetComponentInParent<CinemachineStateDrivenCamera>();
        // The radii captured at Start are the fixed reference for the zoom limits; the Vector3
        // simply holds one float per orbit.
        originalOrbit = new Vector3(cinemachineFreeLook.m_Orbits[0].m_Radius, cinemachineFreeLook.m_Orbits[1].m_Radius, cinemachineFreeLook.m_Orbits[2].m_Radius);
        targetRadius = new float[] { originalOrbit.x, originalOrbit.y, originalOrbit.z };
        velocity = new float[3];
    }

    void Update()
    {
        // Returns early unless this FreeLook is the one the state-driven camera is currently
        // showing.
        if (cinemachineFreeLook != (CinemachineFreeLook)cmStateDrivenCamera.LiveChild)
        {
            return;
        }

        if (Mouse.current != null)
        {
            // normalized keeps only the scroll's direction, so its size is ignored. With the
            // defaults, one upward notch gives multiplier 1 + (-1 × 0.1 × 10) = 0, so the target
            // clamps to 75% of the original radius.
            mouseZoom = Mouse.current.scroll.ReadValue().normalized.y;
            if (mouseZoom != 0 && !Utilities.CheckForUIBlocking())
            {
                AdjustZoom(-mouseZoom * mouseZoomMultiplier);
            }
        }
    }

    void FixedUpdate()
    {
        if (cinemachineFreeLook != (CinemachineFreeLook)cmStateDrivenCamera.LiveChild)
        {
            return;
        }

        if (Touchscreen.current != null)
        {
            if (Touchscreen.current.touches[0].isInProgress && Touchscreen.current.touches[1].isInProgress)
            {
                SwitchCMInput(false);
                touch0Position = Touchscreen.current.touches[0].position.ReadValue();
                touch1Position = Touchscreen.current.touches[1].position.ReadValue();

                Vector2 touch0Delta = Touchscreen.current.touches[0].delta.ReadValue();
                Vector2 touch1Delta = Touchscreen.current.touches[1].delta.ReadValue();

                // A dot product below 0.2 means the fingers move in clearly different directions
                // (an angle above about 78 degrees), which counts as a pinch. A still finger has
                // zero delta and gives a dot of 0, so it also counts. Parallel motion ends the
                // pinch.
                if (Vector2.Dot(touch0Delta.normalized, touch1Delta.normalized) < 0.2f)
                {
                    if (!isPinching)
                    {
                        // The first pinching step only records the finger gap as a baseline for
                        // the next step.
                        previousPinchDistance = touch1Position - touch0Position;
                        isPinching = true;
                    }
                    else
                    {
                        currentPinchDistance = touch1Position - touch0Position;
                        // Closing the fingers gives a positive factor and widens the orbits;
                        // spreading them gives a negative factor and zooms in. For example, a gap
                        // shrinking from 101 to 100 pixels gives about 0.01, times 10 is 0.1, so
                        // the radii are multiplied by 1 + 0.1 × 10 = 2 before clamping.
                        pinchZoomFactor = previousPinchDistance.magnitude / currentPinchDistance.magnitude - 1;
                        AdjustZoom(pinchZoomFactor * touchPinchMultiplier);
                        previousPinchDistance = currentPinchDistance;
                    }
                }
                else
                {
                    isPinching = false;
                }
            }
            else
            {
                isPinching = false;
            }
        }
        else
        {
            isPinching = false;
        }

        // Apply smoothing to radius
        for (int i = 0; i < 3; i++)
        {
            // velocity[i] carries each orbit's SmoothDamp speed between calls, so every orbit
            // needs its own persistent entry; 0.3 seconds is the approximate time to reach the
            // target.
            cinemachineFreeLook.m_Orbits[i].m_Radius = Mathf.SmoothDamp(cinemachineFreeLook.m_Orbits[i].m_Radius, targetRadius[i], ref velocity[i], smoothTime);
        }
    }

    void AdjustZoom(float zoomFactor)
    {
        // The multiplier scales the current radius, not the previous target, so inputs arriving
        // before smoothing catches up start from wherever the radius is now.
        multiplier = 1f + zoomFactor * zoomSpeed;
        for (int i = 0; i < 3; i++)
        {
            // With the defaults, each orbit stays between 75% and 125% of its radius at Start.
            targetRadius[i] = Mathf.Clamp(cinemachineFreeLook.m_Orbits[i].m_Radius * multiplier, originalOrbit[i] * minZoomPercentage, originalOrbit[i] * maxZoomPercentage);
        }
    }

    private void SwitchCMInput(bool enable)
    {
        if (enable)
        {
            // ToInputAction resolves the referenced look action; enabling or disabling it controls
            // whether the camera receives XY input.
            camInputAction.ToInputAction().Enable();
        }
        else
        {
            camInputAction.ToInputAction().Disable();
        }
    }
}
