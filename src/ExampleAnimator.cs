using UnityEngine;
/// <summary>
/// This class is used as a very basic example of animation using the animators on this asset.
/// </summary>
[ExecuteInEditMode]
public class ExampleAnimator : MonoBehaviour
{
    public LinearDrive exampleLinearDrive;
    public CircularDrive exampleCircularDrive;
    public ScaleDrive exampleScaleDrive;

    [Range(0f, 1f)]
    public float linearValue;
    [Range(0f, 1f)]
    public float circularValue;
    [Range(0f, 1f)]
    public float scaleValue;

    public bool alwaysAnimate = false;

    /// <summary>
    /// ExecuteInEditMode lets the sliders pose the parts in the editor. All three drives must be
    /// assigned.
    /// </summary>
    void Update()
    {
        if (!alwaysAnimate)
        {
            exampleLinearDrive.SetProgress(linearValue);
            exampleCircularDrive.SetProgress(circularValue);
            exampleScaleDrive.SetProgress(scaleValue);
        }
        else
        {
            // Sweeps 0 to 1 and back every two seconds of Time.time, which follows timeScale.
            float progress = Mathf.PingPong(Time.time, 1);

            exampleLinearDrive.SetProgress(progress);
            exampleCircularDrive.SetProgress(progress);
            exampleScaleDrive.SetProgress(progress);

        }
    }
}
