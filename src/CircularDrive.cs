/*
 * Rotates the object between two stored local rotations, interpolated by a progress value.
 */
using UnityEngine;

public class CircularDrive : MonoBehaviour
{
    public float progress;

    [SerializeField]
    private Quaternion startAngle = Quaternion.identity;
    [SerializeField]
    private Quaternion endAngle;

    public Quaternion SetProgress(float v)
    {
        progress = v;
        // Quaternion.Lerp clamps progress to 0..1, so 0 gives startAngle and 1 gives endAngle.
        Quaternion newRotation = Quaternion.Lerp(startAngle, endAngle, progress);
        transform.localRotation = newRotation;
        return newRotation;
    }

    void Reset()
    {
        //Set to the current value
        endAngle = transform.localRotation;
    }
}
