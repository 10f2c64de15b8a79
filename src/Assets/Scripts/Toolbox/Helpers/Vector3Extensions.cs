/*
 * Each helper works on a copy, since Vector3 is a struct, and returns it; callers must assign the
 * result, as in pos = pos.SetY(0).
 */
using UnityEngine;

public static class Vector3Extensions
{
	public static Vector3 SetX(this Vector3 aVector, float aValue) { aVector.x = aValue; return aVector; }
	public static Vector3 SetY(this Vector3 aVector, float aValue) { aVector.y = aValue; return aVector; }
	public static Vector3 SetZ(this Vector3 aVector, float aValue) { aVector.z = aValue; return aVector; }
	public static Vector3 AddY(this Vector3 aVector, float aValue) { aVector.y += aValue; return aVector; }
	/// <summary>
	/// Example: (1, -2, 3) gives (1, 2, 3).
	/// </summary>
	public static Vector3 AbsY(this Vector3 aVector) { aVector.y = Mathf.Abs(aVector.y); return aVector; }

	public static float[] ToArray(this Vector3 aVector)
	{
		return new float[] { aVector.x, aVector.y, aVector.z };
	}
}
