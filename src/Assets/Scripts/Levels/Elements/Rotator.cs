/*
 * Spins the object each frame about one local axis at speed degrees per second, so the angle
 * turned scales with frame time.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
public enum Axis { X, Y, Z }

	public Axis axis;
	public float speed = 50;

	float deltaTime;

	void Update()
	{
		deltaTime = Time.deltaTime;

		switch (axis)
		{
			case Axis.X:
				{
					transform.Rotate(speed * deltaTime, 0f, 0f);
					break;
				}
			case Axis.Y:
				{
					transform.Rotate(0f, speed * deltaTime, 0f);
					break;
				}
			case Axis.Z:
				{
					transform.Rotate(0f, 0f, speed * deltaTime);
					break;
				}
		}
	}
}
