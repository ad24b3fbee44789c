/*
 * Highlights by swapping the renderer's material and restores the one captured in Awake. Clicking
 * forwards this object to the Selector.
 */
using UnityEngine;

public class SelectableExample : Selectable
{
    [SerializeField] Material highlightMaterial;
    /// <summary>
    /// This key is sent to the info text when this object is selected.
    /// </summary>
    public string localeID;

    Material originalMaterial;
    Renderer rend;

    void Awake()
    {
        rend = GetComponent<Renderer>();
        originalMaterial = rend.material;
    }

    public override void UpdateSelection(bool isSelected)
    {
        rend.material = isSelected ? highlightMaterial : originalMaterial;
    }

    public override void Select()
    {
        Selector.Instance.SelectDeselect(this);
    }
}
