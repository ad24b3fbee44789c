using System.Collections;
using UnityEngine;

/// <summary>
/// Spins the object about rotationAxis in three phases in one coroutine: ramp up for 1.5 seconds,
/// constant speed until StopRotation clears isRotating, then ramp down.
/// </summary>
public class RotateObject : MonoBehaviour
{
    public float rotationSpeed = 1f;
    public Vector3 rotationAxis = Vector3.up;

    private bool isRotating = false;


    private void Start()
    {
        // Start replaces any inspector value with 6.
        rotationSpeed = 6;
    }

    public void StartRotation()
    {
        if (!isRotating)
        {
            // A ramp-down still running after StopRotation ends here, so only one coroutine turns.
            StopAllCoroutines();
            StartCoroutine(Rotate());
        }
    }

    IEnumerator Rotate()
    {
        isRotating = true;
        float t = 0f;

        while (t < 1.5f)
        {
            // Degrees are applied per frame, scaled by t, the seconds since the ramp began.
            transform.Rotate(rotationAxis, rotationSpeed * t);
            yield return null;
            t += Time.deltaTime;
        }
        while (isRotating)
        {
            transform.Rotate(rotationAxis, rotationSpeed);
            yield return null;
        }
        // The ramp-down restarts t at 1.5 and counts down to 0.
        t = 1.5f;
        while (t > 0f)
        {
            transform.Rotate(rotationAxis, rotationSpeed * t);
            yield return null;
            t -= Time.deltaTime;
        }
    }

    public void StopRotation()
    {
        isRotating = false;
    }

}
