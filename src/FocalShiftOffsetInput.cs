using System.Collections;
using Cinemachine;
using UnityEngine;

/// <summary>
/// This class is responsible for offsetting the focal shift of the camera.
/// </summary>
public class FocalShiftOffsetInput : MonoBehaviour
{
    /// <summary>
    /// The magnitude of movement that the camera would travel on the offset axis.
    /// </summary>
    public Vector2 focalShiftOffset;

    /// <summary>
    /// The time it takes for the camera to travel to its destination (and come back).
    /// </summary>
    public float lerpTime = 0.2f;

    /// <summary>
    /// The animation curve that decides the easing of the camera movement.
    /// </summary>
    public AnimationCurve animationCurve = new AnimationCurve(new Keyframe(0, 0), new Keyframe(1, 1));

    /// <summary>
    /// The original focal shift of the camera without any offset.
    /// </summary>
    internal Vector2 originalFocalShift;

    /// <summary>
    /// A reference to the offset coroutine.
    /// </summary>
    private Coroutine offsetRoutine;

    /// <summary>
    /// A reference to the cinemachine free look component that this script will work with.
    /// </summary>
    private CinemachineFreeLook cinemachineFreeLook;

    /// <summary>
    /// Unity's Start method.
    /// </summary>
    private void Start()
    {
        cinemachineFreeLook = GetComponent<CinemachineFreeLook>();
        // The lens shift is read in Start, after the controller has set it from the view in Awake.
        originalFocalShift = cinemachineFreeLook.m_Lens.LensShift;
    }

    /// <summary>
    /// Calls the coroutine that activates or deactivates the offset movement of the camera.
    /// </summary>
    /// <param name="shouldActivate">Whether to shift in the direction or come back to original position.</param>
    public void ActivateOffset(bool shouldActivate)
    {
        // Stopping the running tween first means a new call restarts from the current lens shift,
        // so reversing halfway through never makes it jump.
        if (offsetRoutine != null)
        {
            StopCoroutine(offsetRoutine);
        }

        offsetRoutine = shouldActivate
            ? StartCoroutine(ChangeFocalShiftOffset(originalFocalShift + focalShiftOffset, lerpTime))
            : StartCoroutine(ChangeFocalShiftOffset(originalFocalShift, lerpTime));
    }

    /// <summary>
    /// Coroutine to move the camera to the new focal shift position.
    /// </summary>
    /// <param name="focalShiftOffset">The target focal shift.</param>
    /// <param name="v">The time it takes for the camera to travel (there and back).</param>
    /// <returns>The coroutine IEnumerator.</returns>
    private IEnumerator ChangeFocalShiftOffset(Vector2 focalShiftOffset, float v)
    {
        float elapsedTime = 0;
        Vector2 startValue = cinemachineFreeLook.m_Lens.LensShift;
        Vector2 newValue = Vector2.zero;

        while (elapsedTime < v)
        {
            // The curve maps elapsed/duration from 0 to 1 onto the easing; with the default linear
            // curve, 0.1 s of a 0.2 s tween is halfway.
            newValue = Vector2.Lerp(startValue, focalShiftOffset, animationCurve.Evaluate(elapsedTime / v));
            cinemachineFreeLook.m_Lens.LensShift = newValue;
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        // Snaps to the exact target, because the loop ends after the last frame it fully covered.
        cinemachineFreeLook.m_Lens.LensShift = focalShiftOffset;
    }
}
