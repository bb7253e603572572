/*
 * Moves this object each frame along the chosen direction at Speed. Once it passes Limit on a
 * moving axis, it jumps to Return while keeping the overshoot, so the motion repeats in a loop.
 */
using UnityEngine;

public class SelfMovable : MonoBehaviour
{
    public float Speed;
    [Range(-1, 1)]
    public int DirectionX;
    [Range(-1, 1)]
    public int DirectionY;
    [Range(-1, 1)]
    public int DirectionZ;

    public Vector3 Limit;
    public Vector3 Return;

    // Update is called once per frame
    void Update()
    {
        transform.Translate(new Vector3(DirectionX, DirectionY, DirectionZ) * Speed * Time.deltaTime);

        bool reach = false;
        float x = 0f, y = 0f, z = 0f;
        // An axis counts only while moving toward its limit: with DirectionX -1 and Limit.x -10,
        // reaching -10.3 leaves an offset of -0.3, so with Return.x 10 the object lands at 9.7.
        if (((DirectionX < 0) && (transform.localPosition.x <= Limit.x)) || ((DirectionX > 0) && (transform.localPosition.x >= Limit.x)))
        {
            reach = true;
            x = transform.localPosition.x - Limit.x;
        }
        if (((DirectionY < 0) && (transform.localPosition.y <= Limit.y)) || ((DirectionY > 0) && (transform.localPosition.y >= Limit.y)))
        {
            reach = true;
            y = transform.localPosition.y - Limit.y;
        }
        if (((DirectionZ < 0) && (transform.localPosition.z <= Limit.z)) || ((DirectionZ > 0) && (transform.localPosition.z >= Limit.z)))
        {
            reach = true;
            z = transform.localPosition.z - Limit.z;
        }

        if (reach)
        {
            // Every axis is reset, not just the one that passed, and axes still within their limit
            // get Return plus zero.
            transform.localPosition = new Vector3(Return.x + x, Return.y + y, Return.z + z);
        }
    }
}
