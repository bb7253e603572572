/*
 * Writes a fixed debug message on each 2D collision or trigger entry.
 */
using UnityEngine;

public class OnTrigger : MonoBehaviour
{
    private void OnCollisionEnter2D(Collision2D coll)
    {
        Debug.Log("aaaaaa");
    }

    void OnTriggerEnter2D(Collider2D other)
    {
        Debug.Log("sfwefwe");
    }
}
