/*
 * Rebuilds a Vector3, Quaternion or Color from a float array by index, the reverse of the ToArray
 * helpers. An array that is too short throws IndexOutOfRangeException.
 */
using UnityEngine;

public static class ArrayExtensions
{
	public static Vector3 ToVector3(this float[] anArray)
	{
		return new Vector3(anArray[0], anArray[1], anArray[2]);
	}

	public static Quaternion ToQuaternion(this float[] anArray)
	{
		return new Quaternion(anArray[0], anArray[1], anArray[2], anArray[3]);
	}

	public static Color ToColor(this float[] anArray)
	{
		return new Color(anArray[0], anArray[1], anArray[2], anArray[3]);
	}
}
