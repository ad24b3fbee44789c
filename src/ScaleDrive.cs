/*
 * Scales the object in local space between two stored scales, with progress clamped to 0..1 by
 * Vector3.Lerp.
 */
using UnityEngine;

public class ScaleDrive : MonoBehaviour
{
    public float progress;

    [SerializeField]
    private Vector3 startScale = Vector3.one;
    [SerializeField]
    private Vector3 endScale;

    public Vector3 SetProgress(float v)
    {
        progress = v;
        Vector3 newScale = Vector3.Lerp(startScale, endScale, progress);
        transform.localScale = newScale;
        return newScale;
    }

}
