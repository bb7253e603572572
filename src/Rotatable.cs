/*
 * Rotate starts a RotateFor coroutine on this transform toward the Forward or Backward vector,
 * chosen by the bool, with Speed and Duration.
 */
using UnityEngine;

public class Rotatable : MonoBehaviour
{
    public float Duration;
    public Vector3 Forward;
    public Vector3 Backward;
    public float Speed = 7f;

    public void Rotate(bool rotateForward)
    {
        if (rotateForward)
        {
            StartCoroutine(ExtensionMethods.RotateFor(transform, Forward, Speed, Duration));
        }
        else
        {
            StartCoroutine(ExtensionMethods.RotateFor(transform, Backward, Speed, Duration));
        }
    }
}
