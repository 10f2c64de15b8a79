/*
 * Keeps the shared layers, parent object and list of live destructibles. Initialize must run
 * before any destructible starts, because Start reparents under parentObject and adds itself to
 * the list. Reset destroys every registered object and empties the list.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Destructibles
{
	public static LayerMask layerDestructibles;
	public static LayerMask layerBuildings;
	public static List<DestructibleScript> allDestructibles;
	public static GameObject parentObject;

	public static void Initialize()
	{
		// NameToLayer returns a layer index, which is stored directly in the LayerMask fields.
		layerDestructibles = LayerMask.NameToLayer("Destructibles");
		layerBuildings = LayerMask.NameToLayer("Buildings");
		allDestructibles = new List<DestructibleScript>();
		parentObject = GameObject.Find("_Destructibles");
		if (parentObject == null)
			parentObject = new GameObject("_Destructibles");
		Debug.Log("[Destructibles] Available...");
	}

	public static void Register(DestructibleScript aDestructible)
	{
		allDestructibles.Add(aDestructible);
	}
	public static void DeRegister(DestructibleScript aDestructible)
	{
		allDestructibles.Remove(aDestructible);
	}
	public static void Reset()
	{
		// Destroy is deferred and does not deregister, so the list is cleared afterwards rather
		// than emptied one object at a time.
		for (int i = allDestructibles.Count-1; i >= 0; i--)
			Object.Destroy(allDestructibles[i].gameObject);
		allDestructibles.Clear();
	}
}
