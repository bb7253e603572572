/*
 * Reports this object's position through OnPositionUpdate every 0.1 seconds as a Vector2, which
 * drops z, reusing a single WaitForSeconds.
 */
using System.Collections;
using UnityEngine;
using CrazySub.Events;

public class PositionUpdater : MonoBehaviour
{
    public Vector2UnityEvent OnPositionUpdate;

    private WaitForSeconds interval;

    void Start()
    {
        interval = new WaitForSeconds(0.1f);
        StartCoroutine(UpdatePosition());
    }

    IEnumerator UpdatePosition()
    {
        while (true)
        {
            OnPositionUpdate.Invoke(transform.position);
            yield return interval;
        }
    }
}
