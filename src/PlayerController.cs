/*
 * Local player's character. A touch steers it by applying a constant force toward the touched
 * point. A rotation gesture aims the PowerPanel, and a tap makes it dash when the gauge is full. A
 * shot follows the PowerPanel's rocket path, mirrored when facing left, on a spawned bullet.
 * Outside the tutorial, a shot waits for a server bullet item owned by this player, and the camera
 * follows the bullet. In tutorial mode, movement limits come from the camera view and the health
 * and gauge checks are skipped; otherwise they come from the joined MMORoom's map limits.
 */
using System.Collections;
using System.Collections.Generic;
using Sfs2X.Entities;
using Sfs2X.Entities.Variables;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;

public class PlayerController : Controller
{
	public PowerPanel PowerPanel;
	public UnityEvent CreateBulletEvent;
	public Slider GaugeBar;
	public IndicatorPool IndicatorPool;

	public bool IsTutorial;

	float minX;
	float maxX;
	float minY;
	float maxY;

	bool touched;

	Vector2 mousePosition;

	public Vector2 FieldSize { get; set; }

	void Start()
	{
		if (IsTutorial)
		{
			FacingRight = true;
			// The tutorial uses a fixed range of 10 and depth of 30, with no range points, and
			// keeps the panel hidden.
			PowerPanel.Setup(10f, 30f, null);
			PowerPanel.gameObject.SetActive(false);
			var bounds = Camera.main.OrthographicBounds();
			minX = bounds.min.x;
			maxX = bounds.max.x;
			minY = bounds.min.y;
			maxY = bounds.max.y;
		}
		else
		{
			PowerPanel.Setup(Character.Range, Character.Depth, Character.RangePoints.ToArray());
			Health.CurHealth = Character.Hp;

			var lastJoinedRoom = Singleton<SmartfoxManager>.Instance.LastJoinedRoom as MMORoom;
			minX = lastJoinedRoom.LowerMapLimit.FloatX;
			maxX = lastJoinedRoom.HigherMapLimit.FloatX;
			minY = lastJoinedRoom.LowerMapLimit.FloatY;
			maxY = lastJoinedRoom.HigherMapLimit.FloatY;
		}
	}

	void Update()
	{
		// Outside the tutorial, a character with no health ignores all steering.
		if (!IsTutorial && Health.CurHealth <= 0)
		{
			return;
		}

		if (touched)
		{
			var target = mousePosition - new Vector2(transform.position.x, transform.position.y);
			// Within 0.3 units of the touch point, only force and speed are cleared; touched stays
			// set, so a later drag resumes from here.
			if (target.magnitude < 0.3f)
			{
				base.Stop();
				return;
			}

			if ((target.x > 0 && !FacingRight) || (target.x < 0 && FacingRight))
			{
				Flip();
			}

			if (FacingRight)
			{
				// Euler(0,180,0) maps (2,0,1) to (-2,0,-1), so both branches place the panel at
				// the same world depth offset of -1.
				PowerPanel.transform.localPosition = new Vector3(2, 0, -1);
			}
			else
			{
				PowerPanel.transform.localPosition = new Vector3(2, 0, 1);
			}

			var halfWidth = spriteRenderer.bounds.size.x * 0.5f;
			// At an edge only the outward part is dropped: with minX -20 and half width 1, at x
			// -19 a leftward target gets x = 0 but can still move up, down or right.
			if ((transform.position.x <= minX + halfWidth && target.x < 0) || (transform.position.x >= maxX - halfWidth && target.x > 0))
			{
				target.x = 0;
			}

			var halfHeight = spriteRenderer.bounds.size.y * 0.5f;
			if ((transform.position.y <= minY + halfHeight && target.y < 0) || (transform.position.y >= maxY - halfHeight && target.y > 0))
			{
				target.y = 0;
			}

			// After normalizing, the force is maxSpeed whatever the distance; if both parts were
			// zeroed, Unity's Normalize leaves a zero vector, so no force is applied.
			target.Normalize();
			constantForce2D.force = target * maxSpeed;
			animator.SetFloat("Speed", body.velocity.magnitude);
		}
	}

	/// <summary>
	/// Also clears touched, so Update stops steering until Move is called again; Thrust schedules
	/// this method by name.
	/// </summary>
	public override void Stop()
	{
		base.Stop();
		touched = false;
	}

	public void Move(TKAbstractGestureRecognizer recognizer)
	{
		touched = true;
		mousePosition = Camera.main.ScreenToWorldPoint(recognizer.touchLocation());
	}

	public void CreateBullet()
	{
		if (IsTutorial)
		{
			Shoot(null);
		}
		else
		{
			// Interaction stays locked until CameraFollow switches from the bullet back to the
			// player; the shot itself only happens when OnItemsAdded receives the matching item.
			Singleton<UserInteractionManager>.Instance.IsInteractable = false;
			CreateBulletEvent.Invoke();
		}
	}

	public void OnItemsAdded(List<IMMOItem> items)
	{
		// Only items whose t variable is "b" and whose o variable equals this Id trigger a shot.
		List<IMMOItem> filtered = items.FindAll(item => item.GetVariable("t").GetStringValue() == "b");
		foreach (var item in filtered)
		{
			if (item.GetVariable("o").GetIntValue() == Id)
			{
				Shoot(item);
			}
		}
	}

	void Shoot(IMMOItem bulletItem)
	{
		// Stopping first keeps the steering force from carrying into the shot.
		Stop();

		var pointsEnumerator = Interpolate.NewCatmullRom(PowerPanel.GetRocketPath(), 20, false).GetEnumerator();
		var pointsList = new List<Vector3>();
		while (pointsEnumerator.MoveNext())
		{
			var point = pointsEnumerator.Current;
			if (!FacingRight)
			{
				// The path is laid out for a right-facing shooter; negating x points it left.
				point.x *= -1;
			}
			pointsList.Add(point);
		}
		var go = Instantiate(Bullet, transform.position, transform.rotation);
		go.layer = LayerMask.NameToLayer("Bullet");
		go.GetComponent<TravelToDestinations>().points = pointsList;
		go.GetComponent<TravelToDestinations>().Force = FacingRight ? 15f : -15f;
		if (!IsTutorial)
		{
			go.GetComponent<BulletController>().Item = bulletItem;
			Camera.main.GetComponent<CameraFollow>().Other = go.transform;
		}

		PowerPanel.ResetToZero();
	}

	public void MoveCrosshair(TKRotationRecognizer recognizer)
	{
		var startMouse = Camera.main.ScreenToWorldPoint(recognizer.startTouchLocation());
		var mouse = Camera.main.ScreenToWorldPoint(recognizer.touchLocation());
		var difference = mouse - startMouse;

		if ((difference.x > 0 && !FacingRight) || (difference.x < 0 && FacingRight))
		{
			Flip();
		}

		var depth = IsTutorial ? 30 : Character.Depth;
		// Angle of the gesture from its start, between -90 and 90, clamped to plus or minus depth:
		// dx -2, dy 2 gives 45, which depth 30 cuts to 30.
		var degrees = Mathf.Clamp(Mathf.Atan(difference.y / Mathf.Abs(difference.x)) * Mathf.Rad2Deg, depth * -1, depth);

		PowerPanel.Rotate(degrees);
	}

	public void Thrust(TKTapRecognizer recognizer)
	{
		// A dash needs a full gauge, except in the tutorial.
		if (!IsTutorial && GaugeBar.value < GaugeBar.maxValue)
		{
			return;
		}

		Vector2 mouse = Camera.main.ScreenToWorldPoint(recognizer.touchLocation());
		var target = mouse - new Vector2(transform.position.x, transform.position.y);
		target.Normalize();
		body.AddForce(target * 3000f);

		if ((target.x > 0 && !FacingRight) || (target.x < 0 && FacingRight))
		{
			Flip();
		}

		// Half a second later, Stop clears the force and touched.
		Invoke("Stop", .5f);
		if (!IsTutorial)
		{
			GaugeBar.value = GaugeBar.minValue;
			// The gauge drops to its minimum and refills linearly over 5 seconds, so it is half
			// full after 2.5 s.
			StartCoroutine(Recharge(5f));
		}
	}

	IEnumerator Recharge(float overTime)
	{
		var startTime = Time.time;
		while (Time.time < (startTime + overTime))
		{
			GaugeBar.value = Mathf.Lerp(GaugeBar.minValue, GaugeBar.maxValue, (Time.time - startTime) / overTime);
			yield return null;
		}
		GaugeBar.value = GaugeBar.maxValue;
	}

	public void Freeze()
	{
		// Unlike Enemy.Freeze, the collider stays enabled; UnFreeze frees position but keeps
		// rotation locked.
		body.constraints = RigidbodyConstraints2D.None | RigidbodyConstraints2D.FreezePositionX | RigidbodyConstraints2D.FreezePositionY | RigidbodyConstraints2D.FreezeRotation;
		body.velocity = Vector2.zero;
	}

	public void UnFreeze()
	{
		body.constraints = RigidbodyConstraints2D.None | RigidbodyConstraints2D.FreezeRotation;
	}

	public void DestroyMyself()
	{
		Destroy(gameObject);
	}
}
