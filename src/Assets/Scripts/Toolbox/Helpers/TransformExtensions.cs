/*
 * Resets transforms to identity, to another object's world pose, or under a new parent, and
 * detaches them.
 */
using UnityEngine;

public static class TransformExtensions
{
	public static void Reset(this Transform aTransform)
	{
		aTransform.localPosition = Vector3.zero;
		aTransform.localRotation = Quaternion.identity;
		aTransform.localScale = Vector3.one;
	}

	public static void ResetTo(this Transform aTransform, GameObject aTarget)
	{
		// Only world position and rotation are copied; scale is left unchanged.
		aTransform.position = aTarget.transform.position;
		aTransform.rotation = aTarget.transform.rotation;
	}

	public static void ResetToParent(this Transform aTransform, GameObject aParent)
	{
		// Setting the parent first makes the reset below place the transform exactly on the
		// parent's origin, orientation and scale.
		aTransform.parent = aParent.transform;
		aTransform.Reset();
	}

	public static void UnParent(this Transform aTransform)
	{
		aTransform.parent = null;
	}
}
