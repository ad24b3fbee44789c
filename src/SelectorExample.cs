/*
 * Tracks a single selected object. Clicking a different object clears the old highlight and
 * selects the new one, while clicking the selected object deselects it. The name label and
 * localized info text follow the selection.
 */
using TMPro;
using UnityEngine;

public class SelectorExample : Selector
{
    [SerializeField] Selectable selectedProduct;
    [SerializeField] TextMeshProUGUI displayText;
    [SerializeField] UnityEngine.Localization.Components.LocalizeStringEvent infoText;
    [SerializeField] string defaultLocaleID;

    internal override bool SelectDeselect(Selectable data)
    {
        if (selectedProduct != null)
        {
            selectedProduct.UpdateSelection(false);
        }

        // Example: selecting A when nothing is selected makes this true and stores A. Clicking A
        // again makes it false and stores null.
        bool selectionActive = data != selectedProduct;
        selectedProduct = selectionActive ? data : null;
        // data must be non-null.
        data.UpdateSelection(selectionActive);

        displayText.text = selectionActive ? selectedProduct.gameObject.name : "";

        // The cast requires the clicked object to be a SelectableExample.
        SelectableExample example = (SelectableExample)data;
        LocalizationHandler.SetStringReference(infoText, selectionActive ? example.localeID : defaultLocaleID);

        return selectionActive;
    }

    internal override bool SelectionActive(Selectable selectable)
    {
        return selectable == selectedProduct;
    }
}
