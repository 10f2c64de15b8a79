/*
 * Flattens a Color into r, g, b, a order, the order ToColor reads.
 */
using UnityEngine;

public static class ColorExtensions
{
	public static float[] ToArray(this Color aColor)
	{
		return new float[] { aColor.r, aColor.g, aColor.b, aColor.a };
	}
}
