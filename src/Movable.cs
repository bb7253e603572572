/*
 * Drags this object by touch pan deltas along the enabled axes within fixed bounds. It fires
 * OnPositionReached once when the object comes within 0.5 of Position and then ignores further
 * moves until Reset.
 */
using UnityEngine;
using UnityEngine.Events;

public class Movable : MonoBehaviour
{
    public bool Vertical;
    public bool Horizontal;
    public float MinX;
    public float MaxX;
    public float MinY;
    public float MaxY;
    public float Scale;
    public Vector3 Position;

    public UnityEvent OnPositionReached;

    private bool reached;

    private void Start()
    {
        reached = false;
    }

    public void Reset()
    {
        reached = false;
    }

    public void Move(TKPanRecognizer recognizer)
    {
        if (reached)
        {
            return;
        }
        // Deltas are divided by 100 and then scaled, so 200 with Scale 0.5 moves 1 unit; a
        // disabled axis gets 0 but is still clamped to its bounds.
        float x_delta = Horizontal ? (recognizer.deltaTranslation.x / 100) * Scale : 0;
        float y_delta = Vertical ? (recognizer.deltaTranslation.y / 100) * Scale : 0;
        float x = Mathf.Clamp(transform.position.x + x_delta, MinX, MaxX);
        float y = Mathf.Clamp(transform.position.y + y_delta, MinY, MaxY);
        float z = transform.position.z;
        transform.position = new Vector3(x, y, z);

        // reached latches, so the event fires only once per Reset.
        if (Vector3.Distance(transform.position, Position) < 0.5f && !reached)
        {
            OnPositionReached.Invoke();
            reached = true;
        }
    }
}
