using UnityEngine;

/// <summary>
/// A background layer whose tiles repeat every BackgroundSize along x. The layer steps by whole
/// tiles to stay under the camera, so the battlefield never shows its edge.
/// </summary>
public class ScrollingBackground : MonoBehaviour
{
    public float BackgroundSize;

    void Update()
    {
        if (BackgroundSize <= 0)
        {
            return;
        }

        float x = Mathf.Round(Camera.main.transform.position.x / BackgroundSize) * BackgroundSize;
        transform.position = new Vector3(x, transform.position.y, transform.position.z);
    }
}
