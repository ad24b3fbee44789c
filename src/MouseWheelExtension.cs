using UnityEngine;
using UnityEngine.InputSystem;

/// <summary>
/// Reads the mouse wheel for MAD_CamRig in the old input manager's units, so one notch (120) reads 0.1.
/// The rig multiplies it by ZoomSpeed * 2 against a 0..1 distance.
/// </summary>
public class MouseWheelExtension : MonoBehaviour
{
    /// <summary>
    /// This frame's wheel of the current mouse; zero without a mouse.
    /// </summary>
    public Vector2 ReadMouseWheelValue()
    {
        if (Mouse.current == null)
        {
            return Vector2.zero;
        }

        return Mouse.current.scroll.ReadValue() / 1200f;
    }
}
