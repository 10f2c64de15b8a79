using UnityEngine;

public static class Effects
{
	public static GameObject parentObject;

	/// <summary>
	/// Must run before Create or AddDestruction, which parent new objects under parentObject.
	/// </summary>
	public static void Initialize()
	{
		parentObject = GameObject.Find("_Effects");
		if (parentObject == null)
			parentObject = new GameObject("_Effects");
		Debug.Log("[Effects] Available...");
	}
	public static GameObject Create(string aPathToObject, Vector3 aPosition)
	{
		return Create(aPathToObject, aPosition, true);
	}
	public static GameObject Create(string aPathToObject, Vector3 aPosition, bool autoDestroy)
	{
		GameObject go = Loader.LoadGameObject(aPathToObject);
		if (autoDestroy)
			go.AddComponent<DestroyOnParticlesDone>();
		go.transform.position = aPosition;
		// Parenting under the holder lets Reset clear every spawned effect.
		go.transform.parent = parentObject.transform;
		return go;
	}
	public static GameObject AddDestruction(GameObject anObject)
	{
		// Get information from the to-destruct object using its renderer
		var anObjectRenderer = anObject.GetComponent<MeshRenderer>();
		// Requires a MeshRenderer; bounds are world-space.
		var bounds = anObjectRenderer.bounds;
		var size = bounds.size;
		var magnitude = size.magnitude;
		// Calculate emissions depending on how big the object is
		int debrisBaseEmission = Mathf.Max(5, Mathf.RoundToInt(magnitude)*2);
		int burstBaseEmission = debrisBaseEmission;
		int smokeBaseEmission = debrisBaseEmission;
		// Scale around 0.8 since the center is actually the center of the bounds and not the bottom
		Vector3 destructionSize = size * 0.8f;
		GameObject emitterGameObject = Loader.LoadGameObject("Effects/Misc/Destruction_PS");
		// Set the emitter to be slightly bigger than the destructed actual object
		ParticleSystem[] emitters = emitterGameObject.GetComponentsInChildren<ParticleSystem>();
		foreach (var emitter in emitters)
		{
			emitter.gameObject.transform.localScale = destructionSize;
			// Emitters are matched by name; any other child is only scaled.
			switch (emitter.name)
			{
				case "DestructionDebris_PS":
					emitter.gameObject.EmitInChildren(debrisBaseEmission);
					break;
				case "DestructionBurst_PS":
					emitter.gameObject.EmitInChildren(burstBaseEmission);
					break;
				case "DestructionSmoke_PS":
					emitter.gameObject.EmitInChildren(smokeBaseEmission);
					break;
			}
		}

		// Move it to the AABB center and bottom
		emitterGameObject.transform.position = bounds.center;
		// Moves from the bounds center down half the height, to the base of the box.
		emitterGameObject.transform.Translate(0, -bounds.size.y*0.5f, 0);
		// Add the automatic destructor
		emitterGameObject.AddComponent<DestroyOnParticlesDone>();
		emitterGameObject.transform.parent = parentObject.transform;
		return emitterGameObject;
	}
	public static void Reset()
	{
		var transforms = parentObject.GetComponentsInChildren<Transform>(true);
		foreach (var child in transforms)
		{
			// GetComponentsInChildren includes the holder's own transform; skipping it keeps the
			// holder alive.
			if (child == parentObject.transform)
				continue;
			Object.Destroy(child.gameObject);
		}
	}
}
