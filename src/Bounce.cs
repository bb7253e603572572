/*
 * Bobs the object up from its starting local height by up to Amplitude. It uses the absolute sine
 * of time, so the object never dips below its start.
 */
using UnityEngine;

public class Bounce : MonoBehaviour
{
	public float Amplitude = 1;
	public float Frequency = 1;

	float originY;

	void Start()
	{
		originY = transform.localPosition.y;
	}

	void Update()
	{
		transform.localPosition = new Vector3(
			transform.localPosition.x,
			originY + Amplitude * Mathf.Abs(Mathf.Sin(Frequency * Time.time)),
			transform.localPosition.z);
	}
}
