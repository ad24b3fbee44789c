/*
 * Highlights several renderers at once by swapping each one's material for a highlight and
 * restoring the material captured in Awake. Clicking passes this object to the shared Selector.
 */
using System.Collections.Generic;
using UnityEngine.Localization.Tables;
using UnityEngine;
using TMPro;

public class AdvancedSelectableExample : Selectable
{
    [SerializeField] Material[] highlightMaterials;
    List<Material> originalMaterials = new List<Material>();

    [SerializeField] Renderer[] renderMeshes;

    public Transform cameraPosition;

    void Awake()
    {
        foreach (Renderer rend in renderMeshes)
        {
            originalMaterials.Add(rend.material);
        }
    }

    public override void UpdateSelection(bool isSelected)
    {
        for (int i = 0; i < renderMeshes.Length; i++)
        {
            // Pairs the arrays by index, so highlightMaterials needs at least as many entries as
            // renderMeshes.
            renderMeshes[i].material = isSelected ? highlightMaterials[i] : originalMaterials[i];
        }
    }

    public override void Select()
    {
        Selector.Instance.SelectDeselect(this);
    }
}
