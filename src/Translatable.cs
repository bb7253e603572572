/*
 * Begin lerps this transform to Destination over Time and checks each frame until the position
 * equals Destination under Vector3's approximate equality, then raises OnDestinationReached.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class Translatable : MonoBehaviour
{
    public Vector3 Destination;
    public float Time;
    public UnityEvent OnDestinationReached;

    public void Begin()
    {
        StartCoroutine(transform.LerpTo(Destination, Time, null));
        StartCoroutine(CheckDestination());
    }

    IEnumerator CheckDestination()
    {
        while (transform.position != Destination)
        {
            yield return null;
        }
        OnDestinationReached.Invoke();
    }
}
