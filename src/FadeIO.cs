/*
 * Fades this object's CanvasGroup in or out over a given time through CanvasGroup extension
 * coroutines, passing the Invoke of OnFadeIn or OnFadeOut as the callback; the group is cached in
 * Start, so fading needs Start to have run.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
public class FadeIO : MonoBehaviour
{
    private CanvasGroup canvasGroup;
    public UnityEvent OnFadeIn;
    public UnityEvent OnFadeOut;

    void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
    }

    public void FadeIn(float time)
    {
        StartCoroutine(canvasGroup.FadeIn(time, OnFadeIn.Invoke));
    }

    public void FadeOut(float time)
    {
        StartCoroutine(canvasGroup.FadeOut(time, OnFadeOut.Invoke));
    }
}
