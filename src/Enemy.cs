/*
 * Opponent driven by position updates. MoveTo sets a target that Update glides toward. Visibility
 * changes are reported with the enemy's Id. RemoveFromScene sends the enemy back to
 * BattleManager's EnemyPool when a listed user shares its Id. OnEnable waits one physics step
 * before copying Hp into the health component.
 */
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Data;
using UnityEngine;
using CrazySub.Events;

public class Enemy : Controller
{
	public IntegerUnityEvent OnBecameVisibleEvent;
	public IntegerVector2UnityEvent OnBecameInvisibleEvent;

	Vector2 target;

	void OnEnable()
	{
		StartCoroutine(Init());
	}

	void OnBecameVisible()
	{
		OnBecameVisibleEvent.Invoke(Id);
	}

	void OnBecameInvisible()
	{
		OnBecameInvisibleEvent.Invoke(Id, transform.position);
	}

	IEnumerator Init()
	{
		yield return new WaitForFixedUpdate();
		Health.CurHealthInInteger = Hp;
	}

	void Update()
	{
		// Within 1 unit of the target the lerp factor drops from 8 to 3 times frame time, easing
		// the last stretch.
		if (Vector2.Distance(target, transform.position) < 1.0f)
		{
			transform.position = Vector2.Lerp(transform.position, target, 3 * Time.deltaTime);
		}
		else
		{
			transform.position = Vector2.Lerp(transform.position, target, 8 * Time.deltaTime);
		}
	}

	public void MoveTo(Vector2 position)
	{
		target = position;
		// An enemy at exactly zero health jumps straight to the target instead of gliding.
		if (Health.CurHealth == 0)
		{
			transform.position = position;
		}

	}

	public void Flip(bool facingRight)
	{
		if (facingRight)
		{
			transform.localRotation = Quaternion.Euler(0, 0, 0);
		}
		else
		{
			transform.localRotation = Quaternion.Euler(0, 180, 0);
		}
	}

	public void RemoveFromScene(List<User> users)
	{
		if (users.Exists(user => user.Id == Id))
		{
			Singleton<BattleManager>.Instance.EnemyPool.Recycle(this);
		}
	}

	public void Freeze()
	{
		// ORing None adds no flags; position and rotation are locked, motion stops and the
		// collider is switched off.
		body.constraints = RigidbodyConstraints2D.None | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
		body.velocity = Vector2.zero;
		PolygonCollider.enabled = false;
	}
}
