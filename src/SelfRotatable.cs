using UnityEngine;

public class SelfRotatable : MonoBehaviour
{
    public float Speed;
    public Vector3 Direction;

    // Update is called once per frame
    void Update()
    {
        // Uses fixedDeltaTime, so rotation per frame is constant whatever the frame time.
        transform.Rotate(Direction * Speed * Time.fixedDeltaTime);
    }
}
