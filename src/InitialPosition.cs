/*
 * Records this object's world position at Start and returns to it, either at once or through a
 * LerpTo over a given time that raises OnReturned when the lerp coroutine finishes.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.Events;

public class InitialPosition : MonoBehaviour
{
    public UnityEvent OnReturned;

    private Vector3 position;

    void Start()
    {
        position = transform.position;
    }

    public void Return()
    {
        transform.position = position;
    }

    public void Return(float time)
    {
        StartCoroutine(Returning(time));
    }

    IEnumerator Returning(float time)
    {
        yield return StartCoroutine(transform.LerpTo(position, time, null));
        OnReturned.Invoke();
    }
}
