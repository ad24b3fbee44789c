using System.Collections;
using Cinemachine;
using UnityEngine;

/// <summary>
/// Responsible for rotating the active camera object slowly.
/// </summary>
public class OrbitCamera : MonoBehaviour
{
    /// <summary>
    /// Unity's Inspector variables.
    /// </summary>
    public float maxRotationSpeed = 10f; // Max horizontal rotation speed
    /// <summary>
    /// Both times are fixed in the Inspector; when CameraController adds this component in code,
    /// they stay at 2 seconds.
    /// </summary>
    [SerializeField] private float accelerationTime = 2f; // Time to reach max speed
    [SerializeField] private float decelerationTime = 2f; // Time to come to a full stop

    /// <summary>
    /// A reference to the cinemachine free look camera component.
    /// </summary>
    private CinemachineFreeLook freeLookCamera;

    /// <summary>
    /// A reference to the coroutine that's being used to change the camera velocity.
    /// </summary>
    private Coroutine rotationCoroutine;

    /// <summary>
    /// Cache of the current camera change speed.
    /// </summary>
    private float currentSpeed;

    /// <summary>
    /// Keeps the steady-speed loop running; StopRotation clears it to end that loop.
    /// </summary>
    private bool isRotating;

    private void Start()
    {
        // Get the CinemachineFreeLook component attached to this camera
        freeLookCamera = GetComponent<CinemachineFreeLook>();

        // Validate Cinemachine component
        if (freeLookCamera == null)
        {
            Debug.LogError("No CinemachineFreeLook component found on this GameObject.");
            // These checks only log; a later StartRotation will still use a missing component.
            return;
        }

        // Ensure the component has LookAt and Follow targets
        if (freeLookCamera.m_LookAt == null || freeLookCamera.m_Follow == null)
        {
            Debug.LogError("CinemachineFreeLook camera requires both a LookAt and Follow target.");
            return;
        }
    }

    /// <summary>
    /// Starts the rotation of the camera - speeding back up if we're coming to a stop.
    /// </summary>
    public void StartRotation()
    {
        // Restarting from the current speed makes a stop that is under way speed back up without a
        // jump.
        if (rotationCoroutine != null)
        {
            StopCoroutine(rotationCoroutine);
        }

        isRotating = true;
        // Acceleration starts from the current speed, so a rotation that was slowing down picks up
        // from where it is.
        rotationCoroutine = StartCoroutine(SmoothAccelerate(maxRotationSpeed, accelerationTime));
    }

    /// <summary>
    /// Stops the rotation of the camera - speeding back down from steady rotation.
    /// </summary>
    public void StopRotation()
    {
        if (rotationCoroutine != null)
        {
            StopCoroutine(rotationCoroutine);
        }

        isRotating = false;
        rotationCoroutine = StartCoroutine(SmoothDecelerate(0f, decelerationTime)); // Smoothly stop rotation
    }

    /// <summary>
    /// Coroutine to smooth the camera movement when speeding up.
    /// </summary>
    /// <param name="targetSpeed">The target speed.</param>
    /// <param name="duration">The time it will take to reach the target speed.</param>
    /// <returns>The coroutine IEnumerator.</returns>
    private IEnumerator SmoothAccelerate(float targetSpeed, float duration)
    {
        float startSpeed = currentSpeed;
        float timeElapsed = 0f;

        while (timeElapsed < duration)
        {
            timeElapsed += Time.deltaTime;
            // For example, from 0 toward 1 over 2 seconds, 1 second in gives a speed of 0.5
            // degrees per second.
            currentSpeed = Mathf.Lerp(startSpeed, targetSpeed, timeElapsed / duration);
            freeLookCamera.m_XAxis.Value += currentSpeed * Time.deltaTime;
            yield return null;
        }

        currentSpeed = targetSpeed;

        // After the ramp-up, the loop keeps going at full speed until StopRotation clears
        // isRotating.
        while (isRotating)
        {
            // Keep updating the camera's position and rotation 
            freeLookCamera.m_XAxis.Value += currentSpeed * Time.deltaTime;
            yield return null; // Wait for the next frame
        }
    }

    /// <summary>
    /// Coroutine to smooth the camera movement when slowing down.
    /// </summary>
    /// <param name="targetSpeed">The target speed.</param>
    /// <param name="duration">The time it will take to reach the target speed.</param>
    /// <returns>The coroutine IEnumerator.</returns>
    private IEnumerator SmoothDecelerate(float targetSpeed, float duration)
    {
        float startSpeed = currentSpeed;
        float timeElapsed = 0f;

        while (timeElapsed < duration)
        {
            timeElapsed += Time.deltaTime;
            currentSpeed = Mathf.Lerp(startSpeed, targetSpeed, timeElapsed / duration);
            freeLookCamera.m_XAxis.Value += currentSpeed * Time.deltaTime;
            yield return null;
        }

        // The decelerate coroutine ends here, leaving speed at the target so a later start ramps
        // up from 0.
        currentSpeed = targetSpeed;
    }
}
