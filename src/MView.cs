using UnityEngine;

/// <summary>
/// A V (view) component is a camera perspective to a scene.
/// </summary>
public class MView : MonoBehaviour
{
    /// <summary>
    /// A custom class to hold our three rigs.
    /// </summary>
    [System.Serializable]
    public class CamRig
    {
        /// <summary>
        /// The height of the rig.
        /// </summary>
        public float height;

        /// <summary>
        /// The radius of the rig.
        /// </summary>
        public float radius;
    }

    /// <summary>
    /// Our three rig structures.
    /// </summary>
    public CamRig topRig, middleRig, bottomRig;

    /// <summary>
    /// The name of the view.
    /// </summary>
    public string viewName;

    /// <summary>
    /// The percentage distribution between the top and bottom rig (from middle rig's height).
    /// </summary>
    [Range(0, 1)]
    public float percent = .9f;

    /// <summary>
    /// The maximum angle that the camera can rotate left or right.
    /// </summary>
    [Range(0, 180)]
    public float angularLimit;

    /// <summary>
    /// The target distance from the middle rig.
    /// </summary>
    public float targetDistance;

    /// <summary>
    /// The lens shift on the gate fit.
    /// </summary>
    public Vector2 focalShift;

    /// <summary>
    /// The relative offset to shift the focus shift property.
    /// </summary>
    public Vector2 focalShiftOffset;

    /// <summary>
    /// The focal length of the camera.
    /// </summary>
    public float focalLength = 60;

    /// <summary>
    /// Whether to use the manual rigs or let the code generate the rigs from our target distance and percent.
    /// </summary>
    public bool manualRigs;

    /// <summary>
    /// Calculates the rigs only if the user chose automatic calc mode over manual rig mode.
    /// </summary>
    /// <param name="percent">The fraction of the target distance used as the height of the top and bottom rigs.</param>
    public void CalculateRigs(float percent)
    {
        // Manual rigs keep their values from the Inspector and this method does not touch them.
        if (!manualRigs)
        {
            middleRig = new CamRig { height = 0, radius = targetDistance };
            float h = targetDistance * percent;
            // For example, a targetDistance of 10 and a percent of 0.9 give h = 9 and r = sqrt(100
            // - 81) ≈ 4.36, so all three rigs lie on a sphere of radius 10.
            float r = Mathf.Sqrt(Mathf.Pow(targetDistance, 2) - Mathf.Pow(h, 2));
            topRig = new CamRig { height = h, radius = r };
            bottomRig = new CamRig { height = -h, radius = r };
        }
    }
}
