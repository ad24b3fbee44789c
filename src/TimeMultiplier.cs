/*
 * Copies timeMultiplier into Time.timeScale every frame; the inspector limits it to 1 to 30.
 */
using UnityEngine;

public class TimeMultiplier : MonoBehaviour
{
    [SerializeField, Range(1f, 30f)]
    private float timeMultiplier = 1f;

    void Update()
    {
        Time.timeScale = timeMultiplier;
    }
    public void SetTimeMultiplier(float v)
    {
        timeMultiplier = v;
    }
}
