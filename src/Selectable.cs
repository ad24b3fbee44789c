/*
 * Base for pointer-driven objects. Hovering highlights the object only while the Selector reports
 * no active selection for it. Clicks other than right-clicks call Select, which subclasses
 * override.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public abstract class Selectable : MonoBehaviour, IPointerEnterHandler, IPointerExitHandler, IPointerClickHandler
{
    public void Start()
    {
        // Starts every object unhighlighted. Subclasses capture their original materials in Awake,
        // which runs earlier.
        UpdateSelection(false);
    }

    public void OnPointerEnter(PointerEventData eventData)
    {
        // With SelectorExample this checks only this object. With AdvancedSelectorExample, any
        // selection blocks hover highlighting.
        if (!Selector.Instance.SelectionActive(this))
        {
            UpdateSelection(true);
        }
    }

    public void OnPointerExit(PointerEventData eventData)
    {
        if (!Selector.Instance.SelectionActive(this))
        {
            UpdateSelection(false);
        }
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        if (eventData.button == PointerEventData.InputButton.Right)
        {
            // Ignore right-click events
            return;
        }

        Select();
    }

    public virtual void UpdateSelection(bool isSelected) { }

    public virtual void Select() { }
}
