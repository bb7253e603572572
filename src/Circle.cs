/*
 * Draws an arc with a 20-point LineRenderer in local space, starting at origin degrees and
 * spanning totalAngle, with the line as wide as radius.
 */
using UnityEngine;

public class Circle : MonoBehaviour
{
	LineRenderer line;

	void Awake()
	{
		line = gameObject.GetComponent<LineRenderer>();
		line.positionCount = 20;
		line.useWorldSpace = false;
	}

	public void Init(float origin, float radius, float totalAngle)
	{
		line.endWidth = radius;
		line.startWidth = radius;
		float x, y;
		var angle = origin;

		for (int i = 0; i < line.positionCount; i++)
		{
			// Sin for x and Cos for y put 0 degrees straight up, with positive angles turning
			// clockwise; points lie half of radius from the centre.
			x = Mathf.Sin(Mathf.Deg2Rad * angle) * radius * 0.5f;
			y = Mathf.Cos(Mathf.Deg2Rad * angle) * radius * 0.5f;
			line.SetPosition(i, new Vector2(x, y));
			// Each step is totalAngle/20, so the last point falls one step short: with totalAngle
			// 360 it sits at origin + 342.
			angle += (totalAngle / line.positionCount);
		}
	}
}
