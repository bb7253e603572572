/*
 * Moves the RectTransform toward Forward or Backward over Duration with the LerpTo extension,
 * choosing the target from the bool passed to Lerp.
 */
using UnityEngine;

[RequireComponent(typeof(RectTransform))]
public class Lerpable : MonoBehaviour
{
    public float Duration;
    public Vector3 Forward;
    public Vector3 Backward;

    private RectTransform rectTrans;

    private void Start()
    {
        rectTrans = GetComponent<RectTransform>();
    }

    public void Lerp(bool forward)
    {
        Vector3 vector = forward ? Forward : Backward;
        StartCoroutine(rectTrans.LerpTo(vector, Duration, null));
    }
}
