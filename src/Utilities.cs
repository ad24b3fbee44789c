using UnityEngine.EventSystems;

/// <summary>
/// Helpers shared by the camera input scripts.
/// </summary>
public static class Utilities
{
    /// <summary>
    /// Whether the pointer is over a UI object, so that camera input should be ignored.
    /// </summary>
    /// <returns>True while the event system reports the pointer over a UI object.</returns>
    public static bool CheckForUIBlocking()
    {
        return EventSystem.current != null && EventSystem.current.IsPointerOverGameObject();
    }
}
