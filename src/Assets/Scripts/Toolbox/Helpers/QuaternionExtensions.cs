/*
 * Flattens a Quaternion in x, y, z, w order, the order ToQuaternion reads.
 */
using UnityEngine;

public static class QuaternionExtensions
{
	public static float[] ToArray(this Quaternion aQuaternion)
	{
		return new float[] { aQuaternion.x, aQuaternion.y, aQuaternion.z, aQuaternion.w };
	}
}
