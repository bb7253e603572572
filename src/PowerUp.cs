/*
 * Raises OnPlayerInteract when a collider tagged "Player" enters this object's trigger.
 */
using UnityEngine;
using UnityEngine.Events;

public class PowerUp : ObjectId
{
    public UnityEvent OnPlayerInteract;

    private void OnTriggerEnter2D(Collider2D other)
    {
        if (other.gameObject.tag == "Player")
        {
            OnPlayerInteract.Invoke();
        }
    }
}
