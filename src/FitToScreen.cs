/*
 * Run stretches this transform to fill the main orthographic camera's view on the chosen axes:
 * height becomes twice orthographicSize and width that times the screen aspect, so size 5 at
 * 1920x1080 gives 10 by about 17.78.
 */
using UnityEngine;

public class FitToScreen : MonoBehaviour
{
    public bool Height;
    public bool Width;

    private Transform parent;

    private void Start()
    {
        parent = transform.parent;
    }

    public void Run()
    {
        float height = Height ? Camera.main.orthographicSize * 2.0f : transform.localScale.y;
        float width = Width ? Camera.main.orthographicSize * 2.0f * Screen.width / Screen.height : transform.localScale.x;
        if (parent != null)
        {
            // Detaching first makes localScale act as world scale, and SetParent with true then
            // keeps that world size under the parent.
            transform.parent = null;
        }
        transform.localScale = new Vector3(width, height, 0);
        if (parent != null)
        {
            transform.SetParent(parent, true);
        }
    }
}
