/*
 * Re-raises every 2D trigger entry as an inspector-assigned UnityEvent, without passing on the
 * other collider.
 */
using UnityEngine;
using UnityEngine.Events;

public class ColliderTrigger : MonoBehaviour
{
	public UnityEvent OnTriggerEnter2DEvent;

	void OnTriggerEnter2D(Collider2D other)
	{
		OnTriggerEnter2DEvent.Invoke();
	}
}
