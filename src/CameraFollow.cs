/*
 * Moves the camera each frame toward a tracked target, clamped to a rectangle, and can shake it. A
 * non-null Other, such as a fired bullet, takes priority over Player. While Other is followed,
 * user interaction is switched off through UserInteractionManager. When tracking returns to
 * Player, interaction is switched back on and OnFollowingPlayer fires half a second later.
 * shakeDuration, set from outside, counts down to zero while a random offset is added.
 */
using UnityEngine;
using UnityEngine.Events;

public class CameraFollow : MonoBehaviour
{

	public Vector2 maxXAndY;
	public Vector2 minXAndY;
	public UnityEvent OnFollowingPlayer;

	bool followingOther;
	Vector3 originalPos;

	public float xMargin = 1f;
	public float yMargin = 1f;
	public float xSmooth = 8f;
	public float ySmooth = 8f;

	public float shakeAmount = 0.7f;
	public float decreaseFactor = 1;
	public float dampTime = 0.05f;
	public float vx;
	public float vy;

	public Transform Player { get; set; }
	public Transform Other { get; set; }
	public float shakeDuration { get; set; }

	bool CheckXMargin()
	{
		return Mathf.Abs(transform.position.x - Player.position.x) > xMargin;
	}

	bool CheckYMargin()
	{
		return Mathf.Abs(transform.position.y - Player.position.y) > yMargin;
	}

	void OnEnable()
	{
		originalPos = transform.localPosition;
	}

	void Update()
	{
		// With neither target set, the camera goes back to the local position recorded in
		// OnEnable.
		Vector3 pos = originalPos;
		if (Other != null)
		{
			pos = Track(Other);
			if (!followingOther)
			{
				Singleton<UserInteractionManager>.Instance.IsInteractable = false;
				followingOther = true;
			}
		}
		else if (Player != null)
		{
			pos = Track(Player);
			if (followingOther)
			{
				followingOther = false;
				Singleton<UserInteractionManager>.Instance.IsInteractable = true;
				Invoke("FireFollowingPlayerEvent", .5f);
			}
		}

		if (shakeDuration > 0)
		{
			transform.localPosition = pos + Random.insideUnitSphere * shakeAmount;
			// With decreaseFactor 1, a shakeDuration of 0.5 lasts half a second.
			shakeDuration -= Time.deltaTime * decreaseFactor;
		}
		else
		{
			transform.localPosition = pos;
			shakeDuration = 0f;
		}
	}

	Vector3 Track(Transform targetTransform)
	{
		// The lerp factor scales with frame time: at xSmooth 8 and 60 fps, each frame covers about
		// 13% of the remaining distance.
		var pX = Mathf.Lerp(transform.position.x, targetTransform.position.x, xSmooth * Time.deltaTime);
		var pY = Mathf.Lerp(transform.position.y, targetTransform.position.y, ySmooth * Time.deltaTime);

		pX = Mathf.Clamp(pX, minXAndY.x, maxXAndY.x);
		pY = Mathf.Clamp(pY, minXAndY.y, maxXAndY.y);

		return new Vector3(pX, pY, transform.position.z);
	}

	void FireFollowingPlayerEvent()
	{
		OnFollowingPlayer.Invoke();
	}
}
