/*
 * Abstract base that exposes the instance as a static reference. Subclasses override the two
 * hooks, which otherwise report no selection.
 */
using TMPro;
using UnityEngine;
using UnityEngine.Localization.Components;
using UnityEngine.Localization;

public abstract class Selector : MonoBehaviour
{
    static Selector _instance;
    public static Selector Instance
    {
        get { return _instance; }
    }

    void Awake()
    {
        // If several selectors exist, Instance holds whichever ran Awake last.
        _instance = this;
    }

    internal virtual bool SelectDeselect(Selectable selectable)
    {
        return false;
    }

    internal virtual bool SelectionActive(Selectable selectable)
    {
        return false;
    }   
}
