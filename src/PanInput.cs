using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;
using System.Collections;

/// <summary>
/// This class is responsible for managing inputs related to the camera panning.
/// </summary>
public class PanInput : MonoBehaviour
{
    /// <summary>
    /// The panning speed of the mouse.
    /// </summary>
    public Vector2 panMouseSpeed = new Vector2(0.05f, 0.05f);

    /// <summary>
    /// The panning speed of the touch.
    /// </summary>    
    public Vector2 panTouchSpeed = new Vector2(-0.05f, -0.05f);

    /// <summary>
    /// The time it will take to reset the panning back to the original focal shift.
    /// </summary>
    public float panResetDuration = 0.2f;

    /// <summary>
    /// A reference to the cinemachine free look camera component.
    /// </summary>
    private CinemachineFreeLook cinemachineFreeLook;

    /// <summary>
    /// A reference to the cinemachine state driven camera component.
    /// </summary>
    private CinemachineStateDrivenCamera cmStateDrivenCamera;

    /// <summary>
    /// A cache of the present cinemachine input component that this script will disable when camera panning takes over.
    /// </summary>
    private CinemachineInputProvider inputProvider;

    /// <summary>
    /// The references to the cinemachine input action.
    /// </summary>
    private InputActionReference camInputAction;

    /// <summary>
    /// Whether if the camera is panning at this moment in time.
    /// </summary>
    private bool isPanning;

    /// <summary>
    /// Whether if mouse is panning the view
    /// </summary>
    private bool isMousePanning;

    /// <summary>
    /// Whether if touch is panning the view
    /// </summary>
    private bool isTouchPanning;

    /// <summary>
    /// The reference to the touch 0 position on the previous frame.
    /// </summary>
    private Vector2 touch0PrevPos;

    /// <summary>
    /// The reference to the touch 1 position on the previous frame.
    /// </summary>
    private Vector2 touch1PrevPos;

    /// <summary>
    /// The reference to the touch 0 position on the current frame.
    /// </summary>
    private Vector2 touch0Pos;

    /// <summary>
    /// The reference to the touch 1 position on the current frame.
    /// </summary>
    private Vector2 touch1Pos;

    /// <summary>
    /// A reference to the touch delta displacement between the two frames.
    /// </summary>
    private Vector2 touch0Delta;

    /// <summary>
    /// A reference to the touch delta displacement between the two frames.
    /// </summary>
    private Vector2 touch1Delta;

    /// <summary>
    /// Mouse movement since the previous frame, read each frame while the right button is held.
    /// </summary>
    private Vector2 mouseDelta;

    /// <summary>
    /// The mean of both fingers' movement, used as one pan step.
    /// </summary>
    private Vector2 averageDelta;

    /// <summary>
    /// The current offset of the panned camera.
    /// </summary>
    private Vector2 currentPanOffset;

    /// <summary>
    /// The original focal shift of the camera without any panning.
    /// </summary>
    internal Vector2 originalFocalShift;

    /// <summary>
    /// A reference to the pan reset coroutine.
    /// </summary>
    private Coroutine panRoutine;

    /// <summary>
    /// Unity's Start method.
    /// </summary>
    private void Start()
    {
        cinemachineFreeLook = GetComponent<CinemachineFreeLook>();
        cmStateDrivenCamera = GetComponentInParent<CinemachineStateDrivenCamera>();
        inputProvider = GetComponent<CinemachineInputProvider>();
        camInputAction = inputProvider.XYAxis;

        // The pan reset target starts as the lens shift at Start; CameraController.ActivateOffset
        // later moves it.
        originalFocalShift = cinemachineFreeLook.m_Lens.LensShift;
        currentPanOffset = originalFocalShift;
    }

    /// <summary>
    /// Unity's Update method.
    /// </summary>
    private void Update()
    {
        // only react if this camera is live
        if (cinemachineFreeLook != (CinemachineFreeLook)cmStateDrivenCamera.LiveChild)
        {
            return;
        }

        HandleMousePanning();
        HandleTouchPanning();
    }

    /// <summary>
    /// Handles the live panning by directly scripting the lens shift.
    /// Works with mouse/pen/stylus.
    /// </summary>
    private void HandleMousePanning()
    {
        // The right button pans while the left button rotates in FreeLookInput, so both can run in
        // the same frame.
        if (Mouse.current != null && Mouse.current.rightButton.isPressed && !Utilities.CheckForUIBlocking())
        {
            if (!isMousePanning)
            {
                // remember where we are panning from
                currentPanOffset = cinemachineFreeLook.m_Lens.LensShift;
                isMousePanning = true;
            }

            mouseDelta = Mouse.current.delta.ReadValue();
            // The delta is negated so that dragging moves the framing with the pointer.
            currentPanOffset += new Vector2(-mouseDelta.x * panMouseSpeed.x, -mouseDelta.y * panMouseSpeed.y)
                                * Time.deltaTime;
            cinemachineFreeLook.m_Lens.LensShift = currentPanOffset;
            return;
        }

        if (isMousePanning)
        {
            isMousePanning = false;

            // tween back
            ResetPan();
        }
    }

    /// <summary>
    /// Handles the live panning when the camera has been disconnected from cinemachine input and now using direct scripted panning.
    /// Works with touch screens.
    /// </summary>
    private void HandleTouchPanning()
    {
        if (Touchscreen.current != null)
        {
            if (Touchscreen.current.touches[0].isInProgress)
            {
                if (Touchscreen.current.touches[1].isInProgress && !Utilities.CheckForUIBlocking())
                {
                    // Disabled every frame during two-finger contact so Cinemachine input cannot
                    // rotate the view while panning.
                    SwitchCMInput(false);           // stop regular cinemachine input and start manually overriding
                    touch0Pos = Touchscreen.current.touches[0].position.ReadValue();
                    touch1Pos = Touchscreen.current.touches[1].position.ReadValue();
                    if (!isTouchPanning)
                    {
                        touch0PrevPos = touch0Pos;
                        touch1PrevPos = touch1Pos;
                        currentPanOffset = cinemachineFreeLook.m_Lens.LensShift;   // remember where we are panning from
                        isTouchPanning = true;
                    }
                    touch0Delta = touch0Pos - touch0PrevPos;
                    touch1Delta = touch1Pos - touch1PrevPos;
                    // Normalised deltas with a dot product above 0.8 mean both fingers move within
                    // about 37 degrees of each other; pinches and zero deltas give less and do not
                    // pan.
                    isPanning = Vector2.Dot(touch0Delta.normalized, touch1Delta.normalized) > .8f;     // moving in same direction

                    if (isPanning)
                    {
                        averageDelta = (touch0Delta + touch1Delta) / 2;
                        currentPanOffset += new Vector2(averageDelta.x * panTouchSpeed.x,
                            averageDelta.y * panTouchSpeed.y) * Time.deltaTime;
                        cinemachineFreeLook.m_Lens.LensShift = currentPanOffset;
                    }

                    touch0PrevPos = touch0Pos;
                    touch1PrevPos = touch1Pos;
                    return;
                }
            }
        }

        // Lifting either finger ends the pan and eases back to the reset target.
        if (isTouchPanning)
        {
            isTouchPanning = false;

            // tween back
            ResetPan();
        }
    }

    /// <summary>
    /// Haults, restarts, and calls the reset pan coroutine if panning has happened.
    /// </summary>
    public void ResetPan()
    {
        // Stopping the running reset first means a new reset starts from the current shift.
        if (panRoutine != null)
        {
            StopCoroutine(panRoutine);
        }

        panRoutine = StartCoroutine(AnimatePanReset(originalFocalShift));
    }

    /// <summary>
    /// Coroutine to reset the panning back to the original focal shift.
    /// </summary>
    /// <param name="targetShift">The target shift.</param>
    /// <returns>The coroutine IEnumerator.</returns>
    private IEnumerator AnimatePanReset(Vector2 targetShift)
    {
        float elapsedTime = 0f;
        Vector2 startValue = cinemachineFreeLook.m_Lens.LensShift;

        while (elapsedTime < panResetDuration)
        {
            cinemachineFreeLook.m_Lens.LensShift =
                Vector2.Lerp(startValue, targetShift, elapsedTime / panResetDuration);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        cinemachineFreeLook.m_Lens.LensShift = targetShift;
    }

    /// <summary>
    /// Enables and disables the files inputs for the cinamachine free look camera. Does not block the event handlers though.
    /// </summary>
    /// <param name="enable">Whether to enable or disable the files inputs.</param>
    private void SwitchCMInput(bool enable)
    {
        if (enable)
        {
            camInputAction.ToInputAction().Enable();
        }
        else
        {
            camInputAction.ToInputAction().Disable();
        }
    }
}
