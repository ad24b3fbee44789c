using TMPro;
using UnityEngine;

public class AdvancedSelectorExample : Selector
{
    [SerializeField] Selectable selectedProduct;

    Camera mainCamera;

    void Start()
    {
        mainCamera = Camera.main;
    }

    internal override bool SelectDeselect(Selectable data)
    {
        // Clicking the selected product again toggles the selection off.
        bool selectionActive = data != selectedProduct;
        selectedProduct = selectionActive ? data : null;
        // Clears the hover highlight, since the camera moves instead of marking the item.
        if (data != null)
            data.UpdateSelection(false);

        // Throws unless the clicked item is an AdvancedSelectableExample.
        AdvancedSelectableExample advancedSelectableExample = (AdvancedSelectableExample)data;

        MoveCameraToPosition(advancedSelectableExample.cameraPosition, selectionActive);

        return selectionActive;
    }

    /// <summary>
    /// Any active selection blocks hover highlighting on every item.
    /// </summary>
    internal override bool SelectionActive(Selectable selectable)
    {
        return selectedProduct != null;
    }

    Vector3 prevPos;
    Quaternion prevRot;
    bool zoomedIn;
    internal void MoveCameraToPosition(Transform target, bool shouldZoom)
    {
        // The pose is saved only when zooming in from the overview, so zooming out returns to the
        // view from before the first close-up, even after moving from one close-up to another.
        if (shouldZoom && !zoomedIn)
        {
            prevPos = mainCamera.transform.position;
            prevRot = mainCamera.transform.rotation;
        }
        zoomedIn = shouldZoom;
        mainCamera.transform.position = shouldZoom ? target.position : prevPos;
        mainCamera.transform.rotation = shouldZoom ? target.rotation : prevRot;
    }
}
