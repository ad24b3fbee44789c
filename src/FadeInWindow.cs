using System.Collections;
using UnityEngine;

/// <summary>
/// Fades the CanvasGroup on this object in or out.
/// </summary>
public class FadeInWindow : MonoBehaviour
{
    /// <summary>
    /// The time in seconds a full fade takes.
    /// </summary>
    public float fadeTime = 0.2f;

    CanvasGroup canvasGroup;
    Coroutine fadeRoutine;

    void Awake()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    /// <summary>
    /// Fades to alpha 1 (shown) or 0 (hidden); a call mid-fade starts again from the current alpha.
    /// </summary>
    public void ShowCanvas(bool shouldShow)
    {
        if (fadeRoutine != null)
            StopCoroutine(fadeRoutine);

        fadeRoutine = StartCoroutine(Fade(shouldShow ? 1f : 0f));
    }

    IEnumerator Fade(float target)
    {
        float elapsedTime = 0;
        float startValue = canvasGroup.alpha;

        while (elapsedTime < fadeTime)
        {
            canvasGroup.alpha = Mathf.Lerp(startValue, target, elapsedTime / fadeTime);
            elapsedTime += Time.deltaTime;
            yield return null;
        }

        canvasGroup.alpha = target;
    }
}
