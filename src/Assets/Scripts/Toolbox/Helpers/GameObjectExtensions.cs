/*
 * Extends GameObject with cloning, a search up the parents for a tag, layer changes over a whole
 * subtree, and control of every particle system below an object.
 */
using UnityEngine;

public static class GameObjectExtensions
{
	public static GameObject Clone(this GameObject anObject)
	{
		return Object.Instantiate(anObject);
	}

	public static GameObject Clone(this GameObject anObject, GameObject aParent)
	{
		GameObject clone = Object.Instantiate(anObject);
		// Assigning parent this way keeps the clone's world position, rotation and scale rather
		// than its local values.
		clone.transform.parent = aParent.transform;
		return clone;
	}

	public static GameObject FindTopParentWithTag(this GameObject anObject, string aTag)
	{
		GameObject topParent = anObject;
		// Climbs from the object itself to the root and keeps the last match, so the highest
		// tagged ancestor wins. Example: called on leaf under mid (tag A) under root (tag A), it
		// gives root. With no match, the object itself comes back.
		for (Transform parent = anObject.transform; parent != null; parent = parent.parent)
		{
			if (parent.gameObject.tag == aTag) { topParent = parent.gameObject; }
		}
		return topParent;
	}

	public static void SetLayerRecursively(this GameObject anObject, int aLayer)
	{
		// The true flag includes inactive descendants, and the object's own Transform is in the
		// result, so its layer is set as well.
		foreach (Transform child in anObject.GetComponentsInChildren<Transform>(true)) { child.gameObject.layer = aLayer; }
	}

	public static void SetEmissionInChildren(this GameObject anObject, bool aState)
	{
		foreach (ParticleSystem particleSystem in anObject.GetComponentsInChildren<ParticleSystem>())
		{
			ParticleSystem.EmissionModule emission = particleSystem.emission;
			emission.enabled = aState;
		}
	}

	public static void PlayInChildren(this GameObject anObject)
	{
		foreach (ParticleSystem particleSystem in anObject.GetComponentsInChildren<ParticleSystem>()) { particleSystem.Play(); }
	}

	public static void StopInChildren(this GameObject anObject)
	{
		foreach (ParticleSystem particleSystem in anObject.GetComponentsInChildren<ParticleSystem>()) { particleSystem.Stop(); }
	}

	public static void EmitInChildren(this GameObject anObject, int aCount)
	{
		foreach (ParticleSystem particleSystem in anObject.GetComponentsInChildren<ParticleSystem>()) { particleSystem.Emit(aCount); }
	}
}
