/*
 * Wraps a water area's sprite and buoyancy effector so callers can set its size, tint and current.
 * Size reads and writes the transform's local scale through Vector2, and SetCurrent writes the
 * flow onto the effector.
 */
using UnityEngine;

public class FluidController : MonoBehaviour
{
    public Vector2 Size
    {
        get
        {
            return transform.localScale;
        }
        set
        {
            transform.localScale = value;
        }
    }

    public SpriteRenderer sprite { get; private set; }
    public BuoyancyEffector2D effector { get; private set; }

    private void Awake()
    {
        sprite = GetComponent<SpriteRenderer>();
        effector = GetComponent<BuoyancyEffector2D>();
        // Reassigning Size keeps the X and Y scale and sets the Z scale to 0 through the
        // Vector2-to-Vector3 conversion.
        transform.localScale = Size;
    }

    public void SetColor(Color color)
    {
        sprite.color = color;
    }

    public void SetCurrent(float magnitude, float angle)
    {
        // The effector's flowAngle is in degrees.
        effector.flowAngle = angle;
        effector.flowMagnitude = magnitude;
    }
}
