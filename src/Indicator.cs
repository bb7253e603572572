/*
 * A pointer that turns toward a stored world position and shows or hides by alpha. Each frame it
 * eases its rotation toward the direction from itself to Position.
 */
using UnityEngine;

public class Indicator : ObjectId
{
    public Vector2 Position { get; set; }
    public SpriteRenderer Pointer;

    private void Update()
    {
        var dir = Position - (Vector2)transform.position;
        // Atan2 gives the world angle, so a target straight above gives 90°.
        var angle = Mathf.Atan2(dir.y, dir.x) * Mathf.Rad2Deg;

        transform.rotation = Quaternion.Lerp(transform.rotation,
                                                 Quaternion.AngleAxis(angle, Vector3.forward),
                                                 7.0f * Time.deltaTime);
    }

    public void Show()
    {
        // Show and Hide change only alpha, to 0.8 or 0, and keep the pointer's RGB.
        Pointer.color = new Color(Pointer.color.r, Pointer.color.g, Pointer.color.b, 0.8f);
    }

    public void Hide()
    {
        Pointer.color = new Color(Pointer.color.r, Pointer.color.g, Pointer.color.b, 0f);
    }
}
