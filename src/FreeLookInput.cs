using Cinemachine;
using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// This class is responsible for managing inputs related to the free look camera movement.
/// </summary>
public class FreeLookInput : MonoBehaviour
{
    /// <summary>
    /// The maximum angle that the camera can rotate in any direction. The rotation is bound by limits.
    /// </summary>
    public float maxAngle;

    /// <summary>
    /// The touch speed for horizontal and vertical components.
    /// </summary>
    public Vector2 touchSpeed = new Vector2(10.0f, 0.1f);

    /// <summary>
    /// The time it will take to dampen the speed to 0 after a touch has ended.
    /// </summary>
    public float dampingTime = 0.5f;

    /// <summary>
    /// The exponent for the damping decay. Lower values (1 or 2) wil result in slower decay, larger values (5 or 10) will result in quicker decay.
    /// </summary>
    public float dampingExponent = 2f;

    /// <summary>
    /// A reference to the cinemachine state driven camera that is controlling the state of the camera.
    /// </summary>
    private CinemachineStateDrivenCamera cmStateDrivenCamera;

    /// <summary>
    /// A reference to the cinemachine free look camera component.
    /// </summary>
    private CinemachineFreeLook cinemachineFreeLook;

    /// <summary>
    /// A cache of the present cinemachine input component whose input action this script enables and disables.
    /// </summary>
    private CinemachineInputProvider inputProvider;

    /// <summary>
    /// The references to the cinemachine input action.
    /// </summary>
    private InputActionReference camInputAction;

    /// <summary>
    /// Whether if mouse is interacting with the view
    /// </summary>
    private bool isMouseLooking;

    /// <summary>
    /// Whether if touch is interacting with the view
    /// </summary>
    private bool isTouchLooking;

    /// <summary>
    /// Whether if the camera is currently damping after a touch has ended.
    /// </summary>
    private bool isDamping;

    /// <summary>
    /// The reference to the touch 0 position on the previous frame.
    /// </summary>
    private Vector2 touch0PrevPos;

    /// <summary>
    /// The reference to the touch 0 position on the current frame.
    /// </summary>
    /// <remarks>
    /// The 0 index is because multi-touch is disallowed and some of the touch values are averaged out for eventual use.
    /// </remarks>
    private Vector2 touch0Pos;

    /// <summary>
    /// A reference to the touch delta displacement between the two frames.
    /// </summary>
    private Vector2 touch0Delta;

    /// <summary>
    /// The current velocity of the camera input during damping only.
    /// </summary>
    private Vector2 currentVelocity;

    /// <summary>
    /// Elasped time during the damping, or cooldown, period after a touch has ended.
    /// </summary>
    private float dampingElapsedTime;

    /// <summary>
    /// A cached value to the axis that the camera will rotate on.
    /// </summary>
    private float axis;

    /// <summary>
    /// Half angle is used to easily work with the center of the camera view, as the original angle, zero, is not the center.
    /// The center can be one half the angle to the left and one half the angle to the right.
    /// </summary>
    private float halfAngle;

    /// <summary>
    /// A cached value for the original starting axis of the camera.
    /// </summary>
    private float origAngle;

    /// <summary>
    /// The difference between the current axis and the starting axis.
    /// </summary>
    private float diff;

    /// <summary>
    /// The target angle the axis should match if the camera has crossed the maximum angle threshold.
    /// </summary>
    private float targetAngle;


    /// <summary>
    /// Unity's Start method.
    /// </summary>
    private void Start()
    {
        cmStateDrivenCamera = GetComponentInParent<CinemachineStateDrivenCamera>();
        cinemachineFreeLook = GetComponent<CinemachineFreeLook>();
        inputProvider = GetComponent<CinemachineInputProvider>();
        camInputAction = inputProvider.XYAxis;

        // maxAngle is the whole arc; for example 90 allows 45 degrees either side of the starting
        // angle.
        halfAngle = maxAngle / 2f;
        // The starting angle is read once, so the limit is always centred on the rig's angle at
        // Start.
        origAngle = cinemachineFreeLook.m_XAxis.Value;
    }

    /// <summary>
    /// Unity's Update method.
    /// </summary>
    private void Update()
    {
        // only react if this camera is live
        if (cinemachineFreeLook != (CinemachineFreeLook)cmStateDrivenCamera.LiveChild)
        {
            // Every rig runs this script, so only the live rig may react to input.
            return;
        }

        HandleMouseFreeLook();
        HandleTouchFreeLook();
        HandleSmoothDamping();

        // for views we've set a angle limit, clamp to that
        if (maxAngle > 0)
        {
            // The clamp is applied only while input or damping moves the camera, so auto-rotation
            // is never clamped.
            if (isMouseLooking || isTouchLooking || isDamping)
            {
                CheckForMaxAngle();
            }
        }
    }

    /// <summary>
    /// Handles the camera look when it is being controlled via mouse/pen/stylus.
    /// </summary>
    private void HandleMouseFreeLook()
    {
        if (Mouse.current != null && Mouse.current.leftButton.isPressed && !Utilities.CheckForUIBlocking())
        {
            // if the touch screen is in use, it will handle input
            if (Touchscreen.current != null)
            {
                // While a finger is down, touch handling owns the camera, since the touch can show
                // up as a left mouse press too.
                if (Touchscreen.current.touches[0].isInProgress)
                {
                    return;
                }
            }

            // moving with the mouse
            if (!isMouseLooking)
            {
                isMouseLooking = true;
                // Mouse look lets Cinemachine's input action drive the axes, and that action is
                // enabled only while the button is held.
                SwitchCMInput(true);
                return;
            }
        }
        else if (isMouseLooking)
        {
            isMouseLooking = false;
            SwitchCMInput(false);
        }
    }

    /// <summary>
    /// Handles the view rotation in TSC when moving hands across screen in the correct fashion
    /// </summary>
    private void HandleTouchFreeLook()
    {
        if (Touchscreen.current != null)
        {
            if (Touchscreen.current.touches[0].isInProgress)
            {
                // A second finger turns the gesture into a pan, which PanInput handles, so
                // rotation stops.
                if (!Touchscreen.current.touches[1].isInProgress && !Utilities.CheckForUIBlocking())
                {
                    touch0Pos = Touchscreen.current.touches[0].position.ReadValue();
                    if (!isTouchLooking)
                    {
                        // Setting the previous position on the first frame keeps the first delta
                        // at zero, so there is no jump.
                        touch0PrevPos = touch0Pos;
                        isTouchLooking = true;
                        isDamping = false;
                    }

                    touch0Delta = touch0Pos - touch0PrevPos;

                    cinemachineFreeLook.m_XAxis.Value += touch0Delta.x * touchSpeed.x * Time.deltaTime;
                    // Y is subtracted so that dragging up tilts the view the opposite way to
                    // screen Y.
                    cinemachineFreeLook.m_YAxis.Value -= touch0Delta.y * touchSpeed.y * Time.deltaTime;

                    touch0PrevPos = touch0Pos;
                    // Keeps the last nonzero drag as the fling velocity, so a finger held still
                    // before lifting still leaves momentum.
                    if (touch0Delta.magnitude > 0)
                    {
                        currentVelocity = touch0Delta * touchSpeed;
                    }
                    return;
                }
            }
        }

        if (isTouchLooking)
        {
            isTouchLooking = false;
            isDamping = true;
            // Lifting the finger, or adding a second one, hands the last velocity over to damping.
            dampingElapsedTime = 0f; // reset the damping timer
        }
    }

    /// <summary>
    /// Handles the damping on velocity based on the DampingExponent value so speed doesn't stop immediately after touch.
    /// </summary>
    private void HandleSmoothDamping()
    {
        if (isDamping)
        {
            dampingElapsedTime += Time.deltaTime;

            // calculate the damping factor based on the time elapsed and the damping exponent
            float dampingFactor = Mathf.Clamp01(dampingElapsedTime / dampingTime);
            // For example, with dampingTime 0.5 and exponent 2, after 0.25 s the decay is (1 -
            // 0.5)^2 = 0.25.
            float decay = Mathf.Pow(1f - dampingFactor, dampingExponent);

            cinemachineFreeLook.m_XAxis.Value += currentVelocity.x * decay * Time.deltaTime;
            cinemachineFreeLook.m_YAxis.Value -= currentVelocity.y * decay * Time.deltaTime;

            // The decay falls to 0.01 shortly before dampingTime has passed, and damping ends
            // there.
            if (decay <= .01f) // once the damping factor reaches zero, stop moving
            {
                isDamping = false;
                currentVelocity = Vector2.zero;
            }
        }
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

    /// <summary>
    /// Strategy to check for the maximum angle that the camera can tilt from origin.
    /// </summary>
    private void CheckForMaxAngle()
    {
        axis = cinemachineFreeLook.m_XAxis.Value;
        // DeltaAngle gives the signed shortest difference in -180..180, so crossing the wrap at
        // ±180 does not look like a large swing.
        diff = Mathf.DeltaAngle(origAngle, axis);

        if (Mathf.Abs(diff) > halfAngle)
        {
            targetAngle = origAngle + (Mathf.Sign(diff) * halfAngle);
            // Wraps the edge back into -180..180; for example, an origin of 170 and a half angle
            // of 30 gives 200, which becomes -160.
            if (targetAngle > 180) // approach from position values        
            {
                targetAngle -= 360;
            }
            else if (targetAngle < -180) // approach from negative values
            {
                targetAngle += 360;
            }

            // The axis is eased toward the edge instead of snapped, so it can go past the limit
            // briefly before settling back.
            cinemachineFreeLook.m_XAxis.Value = Mathf.Lerp(cinemachineFreeLook.m_XAxis.Value, targetAngle, Time.deltaTime * 10f);
        }
    }
}
