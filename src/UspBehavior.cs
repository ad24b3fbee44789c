/*
 * Animates the height of a toggle-driven panel. Turning it off collapses it to targetHeight, and
 * turning it on grows it back to the height recorded shortly after start, while showing or hiding
 * the fade window. The panel's ContentSizeFitter is off during the animation and comes back on
 * after expanding. The parent layout group is toggled so that siblings reflow.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class UspBehavior : MonoBehaviour
{
    [SerializeField] float targetHeight;
    [SerializeField] FadeInWindow fadeInWindow;
    [SerializeField] Image outline;

    Toggle toggle;
    ContentSizeFitter contentSizeFitter;
    ContentSizeFitter parentFitter;
    ContentSizeFitter fadeInFitter;
    VerticalLayoutGroup parentLayoutGroup;

    bool isExpanded;
    Vector2 prevDimensions;
    Coroutine expandRoutine;
   

    RectTransform thisRectTransform;

    void Start()
    {
        toggle = GetComponent<Toggle>();
        toggle.onValueChanged.AddListener(AnimateButton);
        thisRectTransform = GetComponent<RectTransform>();
        contentSizeFitter = GetComponent<ContentSizeFitter>();
        parentFitter = transform.parent.GetComponent<ContentSizeFitter>();
        fadeInFitter = fadeInWindow.GetComponent<ContentSizeFitter>();
        parentLayoutGroup = transform.parent.GetComponent<VerticalLayoutGroup>();

        // Records the height the panel has after 0.1 s, then collapses it.
        Invoke("CloseButton", 0.1f);
    }

    void CloseButton()
    {
        prevDimensions = GetComponent<RectTransform>().sizeDelta;
        // isExpanded is still false here, so this collapses the panel to targetHeight.
        AnimateButton(isExpanded);
        fadeInFitter.enabled = false;
    }

    public void AnimateButton(bool shouldExpand)
    {
        if (!shouldExpand)
        {
            // Turning the fitter off stops it from overriding the animated sizeDelta.
            contentSizeFitter.enabled = false;
            outline.enabled = false;
        }
        fadeInWindow.ShowCanvas(shouldExpand);
        ExpandHeight(shouldExpand);
    }

    public void ExpandHeight(bool shouldExpand)
    {
        isExpanded = shouldExpand;

        // Stops the running animation so two routines never write the height. The new one starts
        // from the current height.
        if (expandRoutine != null)
            StopCoroutine(expandRoutine);

        expandRoutine = shouldExpand ? StartCoroutine(ChangeHeight(shouldExpand, prevDimensions.y, 0.2f)) : StartCoroutine(ChangeHeight(shouldExpand, targetHeight, 0.2f));
    }

    IEnumerator ChangeHeight(bool shouldExpand, float target, float time)
    {
        float elapsedTime = 0;
        float startValue = thisRectTransform.sizeDelta.y;
        Vector2 currentDimensions = thisRectTransform.sizeDelta;

        float newValue = 0;
        
        while (elapsedTime < time)
        {
            // SmoothStep eases the change. For example, from 40 toward 200 at halfway through, t =
            // 0.5 gives 120.
            newValue = Mathf.SmoothStep(startValue, target, elapsedTime / time);
            currentDimensions.y = newValue;
            thisRectTransform.sizeDelta = currentDimensions;
            elapsedTime += Time.deltaTime;

            yield return null;

            // Disabling and re-enabling the parent layout group makes it lay out the siblings
            // again around the new height.
            parentLayoutGroup.enabled = false;
            parentLayoutGroup.enabled = true;
        }

        // Ensure that the final value is set accurately
        currentDimensions.y = target;
        thisRectTransform.sizeDelta = currentDimensions;

        // Only after expanding are the outline and fitter restored, with one more parent relayout
        // a frame later.
        if (shouldExpand)
        {
            outline.enabled = true;
            contentSizeFitter.enabled = true;
            yield return null;
            parentLayoutGroup.enabled = false;
            parentLayoutGroup.enabled = true;
        }
    }
}
