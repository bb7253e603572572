using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Coroutines that move, turn and fade objects over time. Each ends exactly on its target and then
/// calls its callback, when one is given.
/// </summary>
public static class ExtensionMethods
{
    /// <summary>
    /// Turns toward the given euler angles, covering speed * deltaTime of the gap each frame, for
    /// duration seconds.
    /// </summary>
    public static IEnumerator RotateFor(this Transform transform, Vector3 eulerAngles, float speed, float duration)
    {
        Quaternion target = Quaternion.Euler(eulerAngles);
        for (float elapsed = 0; elapsed < duration; elapsed += Time.deltaTime)
        {
            transform.localRotation = Quaternion.Slerp(transform.localRotation, target, speed * Time.deltaTime);
            yield return null;
        }
    }

    public static IEnumerator FadeIn(this CanvasGroup canvasGroup, float time, Action callback = null)
    {
        return Fade(canvasGroup, 0, 1, time, callback);
    }

    public static IEnumerator FadeOut(this CanvasGroup canvasGroup, float time, Action callback = null)
    {
        return Fade(canvasGroup, 1, 0, time, callback);
    }

    public static IEnumerator LerpIn(this CanvasGroup canvasGroup, Vector3 from, Vector3 to, float time, Action callback = null)
    {
        return Slide(canvasGroup.transform, from, to, time, callback);
    }

    public static IEnumerator LerpOut(this CanvasGroup canvasGroup, Vector3 from, Vector3 to, float time, Action callback = null)
    {
        return Slide(canvasGroup.transform, from, to, time, callback);
    }

    /// <summary>
    /// Moves the world position in a straight line.
    /// </summary>
    public static IEnumerator LerpTo(this Transform transform, Vector3 destination, float time, Action callback)
    {
        Vector3 start = transform.position;
        for (float elapsed = 0; elapsed < time; elapsed += Time.deltaTime)
        {
            transform.position = Vector3.Lerp(start, destination, elapsed / time);
            yield return null;
        }
        transform.position = destination;
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// Moves the anchored position; z is dropped.
    /// </summary>
    public static IEnumerator LerpTo(this RectTransform transform, Vector3 destination, float time, Action callback)
    {
        Vector2 start = transform.anchoredPosition;
        for (float elapsed = 0; elapsed < time; elapsed += Time.deltaTime)
        {
            transform.anchoredPosition = Vector2.Lerp(start, destination, elapsed / time);
            yield return null;
        }
        transform.anchoredPosition = destination;
        if (callback != null)
        {
            callback();
        }
    }

    /// <summary>
    /// The area an orthographic camera sees, centred on it.
    /// </summary>
    public static Bounds OrthographicBounds(this Camera camera)
    {
        float height = camera.orthographicSize * 2;
        return new Bounds(camera.transform.position, new Vector3(height * camera.aspect, height, 0));
    }

    private static IEnumerator Fade(CanvasGroup canvasGroup, float from, float to, float time, Action callback)
    {
        for (float elapsed = 0; elapsed < time; elapsed += Time.deltaTime)
        {
            canvasGroup.alpha = Mathf.Lerp(from, to, elapsed / time);
            yield return null;
        }
        canvasGroup.alpha = to;
        if (callback != null)
        {
            callback();
        }
    }

    private static IEnumerator Slide(Transform transform, Vector3 from, Vector3 to, float time, Action callback)
    {
        for (float elapsed = 0; elapsed < time; elapsed += Time.deltaTime)
        {
            transform.localPosition = Vector3.Lerp(from, to, elapsed / time);
            yield return null;
        }
        transform.localPosition = to;
        if (callback != null)
        {
            callback();
        }
    }
}
