using UnityEngine;

public class SelfRotatable : MonoBehaviour
{
    public float Speed;
    public Vector3 Direction;

    // Update is called once per frame
    void Update()
    {
        // Uses the frame's time, so the speed is per second whatever the frame rate.
        transform.Rotate(Direction * Speed * Time.deltaTime);
    }
}
