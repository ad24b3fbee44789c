using UnityEngine;

/// <summary>
/// Serializable, so it can be edited in the inspector.
/// </summary>
[System.Serializable]
public class CamPos
{
    public string name;

    public Vector3 MainTargetPos;

    public bool isTransformTarget;
    public Transform TargetTransform;

    public bool ChaseRotate;

    public float LeftRightAngle;
    public float UpDownRatio;
    public float NearFarRatio;
    /// <summary>
    /// The 60 applies only when the constructor is not used.
    /// </summary>
    public float FoV = 60f;  //default Orbitcam

    /// <summary>
    /// Both override flags are set only through the constructor's arguments.
    /// </summary>
    public bool OverrideHeight; //override cam height for target
    public bool OverrideDistance; //override cam distance for target (to zoom in)


    //Custom Camera limit overrides
    //Transform Limit
    public float Limit_low;
    /// <summary>
    /// Limits are stored as given. Nothing here checks that low ≤ high or close ≤ far.
    /// </summary>
    public float Limit_high;
    public float Limit_close;
    public float Limit_far;

    /// <summary>
    /// Whether the inspector shows this position's limits and defaults.
    /// </summary>
    public bool FoldOut;

    /// <summary>
    /// Always targets MainTargetPos, with no transform target, and enables ChaseRotate. Set those
    /// fields afterwards to track a Transform.
    /// </summary>
    public CamPos(string newname, Vector3 TargetPos, float LeftRight, float UpDown, float NearFar, float FoVvalue, float _Limit_low, float _Limit_high, float _Limit_close, float _Limit_far, bool _OverrideHeight, bool _OverrideDistance)
    {
        name = newname;
        MainTargetPos = TargetPos;
        LeftRightAngle = LeftRight;
        UpDownRatio = UpDown;
        NearFarRatio = NearFar;
        FoV = FoVvalue;

        isTransformTarget = false;
        TargetTransform = null; //default
        ChaseRotate = true; //default

        OverrideHeight = _OverrideHeight;
        OverrideDistance = _OverrideDistance;

        Limit_low = _Limit_low;
        Limit_high = _Limit_high;
        Limit_close = _Limit_close;
        Limit_far = _Limit_far;
    }
}
