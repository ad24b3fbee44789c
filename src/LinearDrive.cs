/*
 * Moves the object in local space along a straight line between two stored positions; Vector3.Lerp
 * clamps progress to 0..1.
 */
using UnityEngine;

public class LinearDrive : MonoBehaviour
{
    public float progress;

    [SerializeField]
    private Vector3 startPosition;
    [SerializeField]
    private Vector3 endPosition;

    public Vector3 SetProgress(float v)
    {
        progress = v;
        Vector3 newPosition = Vector3.Lerp(startPosition, endPosition, progress);
        transform.localPosition = newPosition;
        return newPosition;
    }
}
