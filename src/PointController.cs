/*
 * Draggable handle for a curve. A press on this object records the world offset between the object
 * and the cursor. Dragging then moves it only vertically, keeping x and clamping y to within
 * Amplitude of the parent's y. Fixed handles ignore both. GetPercentageValue reports local y as a
 * fraction of Amplitude.
 */
using UnityEngine;

public class PointController : MonoBehaviour
{
    public bool Fixed;

    public float Amplitude { get; set; }

    Vector3 screenPoint;
    Vector3 offset;

    void Start()
    {

    }

    void OnTargetMouseDown(GameObject target)
    {
        if (Fixed)
        {
            return;
        }

        // Both handlers act only when target is this handle's own object.
        if (target == gameObject)
        {
            screenPoint = Camera.main.WorldToScreenPoint(gameObject.transform.position);
            // Keeping this offset stops the handle jumping so its centre sits under the cursor.
            offset = gameObject.transform.position - Camera.main.ScreenToWorldPoint(
                new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z));
        }
    }

    void OnMouseDrag(GameObject target)
    {
        if (Fixed)
        {
            return;
        }

        if (target == gameObject)
        {
            Vector3 cursorPoint = new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenPoint.z);
            Vector3 cursorPosition = Camera.main.ScreenToWorldPoint(cursorPoint) + offset;
            float x = transform.position.x;
            float y = cursorPosition.y;

            // Example: parent y 0, Amplitude 2 and cursor y 3.5 gives y = 2.
            if (cursorPosition.y > transform.parent.position.y + Amplitude)
            {
                y = transform.parent.position.y + Amplitude;
            }
            else if (cursorPosition.y < transform.parent.position.y - Amplitude)
            {
                y = transform.parent.position.y - Amplitude;
            }

            transform.position = new Vector2(x, y);
        }
    }

    public float GetPercentageValue()
    {
        // Local y 1 with Amplitude 2 gives 0.5; with an unscaled, unrotated parent the result
        // stays between -1 and 1.
        return transform.localPosition.y / Amplitude;
    }
}
