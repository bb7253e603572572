/*
 * Drives three layered scrolling backgrounds (front, mid, back). Start caches the SpriteRenderer
 * of every child of each ScrollingBackground. SetBackground gives all renderers of a layer the
 * sprite stored under one key. SetSize passes the height to each layer, then scales the tiles to
 * that height and lays them out in a centred row. Both setters read the arrays filled in Start.
 * SetSize measures each renderer's current sprite, so a sprite must already be assigned.
 */
using System.Collections.Generic;
using UnityEngine;

public class BackgroundController : MonoBehaviour
{
	[System.Serializable]
	public class KeySprite
	{
		public string Key;
		public Sprite Source;
	}

	public List<KeySprite> FrontSprites;
	public List<KeySprite> MidSprites;
	public List<KeySprite> BackSprites;

	public ScrollingBackground Front;
	public ScrollingBackground Mid;
	public ScrollingBackground Back;

	SpriteRenderer[] frontSpriteRenderers;
	SpriteRenderer[] midSpriteRenderers;
	SpriteRenderer[] backSpriteRenderers;

	void Start()
	{
		frontSpriteRenderers = new SpriteRenderer[Front.transform.childCount];
		for (int i = 0; i < Front.transform.childCount; i++)
		{
			frontSpriteRenderers[i] = Front.transform.GetChild(i).GetComponent<SpriteRenderer>();
		}

		midSpriteRenderers = new SpriteRenderer[Mid.transform.childCount];
		for (int i = 0; i < Mid.transform.childCount; i++)
		{
			midSpriteRenderers[i] = Mid.transform.GetChild(i).GetComponent<SpriteRenderer>();
		}

		backSpriteRenderers = new SpriteRenderer[Back.transform.childCount];
		for (int i = 0; i < Back.transform.childCount; i++)
		{
			backSpriteRenderers[i] = Back.transform.GetChild(i).GetComponent<SpriteRenderer>();
		}
	}

	public void SetBackground(string key)
	{
		// The key must be present in all three lists; List.Find returns null when no entry
		// matches.
		var front = FrontSprites.Find(item => item.Key == key);
		foreach (var item in frontSpriteRenderers)
		{
			item.sprite = front.Source;
		}

		var mid = MidSprites.Find(item => item.Key == key);
		foreach (var item in midSpriteRenderers)
		{
			item.sprite = mid.Source;
		}

		var back = BackSprites.Find(item => item.Key == key);
		foreach (var item in backSpriteRenderers)
		{
			item.sprite = back.Source;
		}
	}

	public void SetSize(Vector2 size)
	{
		// Only size.y is used; the x component of size plays no part.
		Front.BackgroundSize = size.y;
		Mid.BackgroundSize = size.y;
		Back.BackgroundSize = size.y;

		SetupSpriteRenderers(frontSpriteRenderers, size.y);
		SetupSpriteRenderers(midSpriteRenderers, size.y);
		SetupSpriteRenderers(backSpriteRenderers, size.y);
	}

	void SetupSpriteRenderers(SpriteRenderer[] spriteRenderers, float size)
	{
		// origin centres the row on the parent: with 3 tiles and size 10, origin is -10, giving x
		// positions -10, 0 and 10.
		float origin = -0.5f * size * (spriteRenderers.Length - 1);
		for (int i = 0; i < spriteRenderers.Length; i++)
		{
			spriteRenderers[i].transform.localScale = Vector3.one;
			var currentSize = spriteRenderers[i].sprite.bounds.size.y;
			// Each tile is scaled uniformly so its sprite height equals size: a sprite 5 units
			// tall at size 10 gets scale 2.
			spriteRenderers[i].transform.localScale = new Vector3(size / currentSize, size / currentSize, 1.0f);
			spriteRenderers[i].transform.localPosition = new Vector3(origin + i * size, 0.0f, 0.0f);
		}
	}
}
