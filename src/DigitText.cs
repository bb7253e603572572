/*
 * Shows one digit by setting the SpriteRenderer's sprite to NumberSprites[value]; with the default
 * ten-entry array, value runs from 0 to 9.
 */
using UnityEngine;

[RequireComponent(typeof(SpriteRenderer))]
public class DigitText : MonoBehaviour
{
	SpriteRenderer sr;
	public Sprite[] NumberSprites = new Sprite[10];

	public int Digit
	{
		set
		{
			sr.sprite = NumberSprites[value];
		}
	}

	void Awake()
	{
		sr = GetComponent<SpriteRenderer>();
	}
}
