/*
 * Slides this CanvasGroup between the Out and In positions over a given time through CanvasGroup
 * extension coroutines; only entering passes a callback, the Invoke of OnLerpIn.
 */
using UnityEngine;
using UnityEngine.Events;

[RequireComponent(typeof(CanvasGroup))]
public class LerpIO : MonoBehaviour
{
    public Vector3 Out;
    public Vector3 In;
    public UnityEvent OnLerpIn;

    private CanvasGroup canvasGroup;

	void Start()
    {
        canvasGroup = GetComponent<CanvasGroup>();
	}

    public void LerpIn(float time)
    {
        StartCoroutine(canvasGroup.LerpIn(Out, In, time, OnLerpIn.Invoke));
    }

    public void LerpOut(float time)
    {
        StartCoroutine(canvasGroup.LerpOut(In, Out, time));
    }
}
