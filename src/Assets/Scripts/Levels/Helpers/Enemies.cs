/*
 * Static registry of live enemies plus their shared layer and parent object. Initialize must run
 * before any enemy registers, since it creates the list and finds or makes the _Enemies holder.
 */
using UnityEngine;
using System.Collections.Generic;


public static class Enemies
{
	public static LayerMask layer;
	public static List<EnemyScript> allEnemies;
	public static GameObject parentObject;


	public static void Initialize()
	{
		layer = LayerMask.NameToLayer("Enemies");

		allEnemies = new List<EnemyScript>();

		parentObject = GameObject.Find("_Enemies");

		if (parentObject == null)
		{
			parentObject = new GameObject("_Enemies");
		}

		Debug.Log("[Enemies] Available...");
	}

	public static void Register(EnemyScript anEnemy)
	{
		allEnemies.Add(anEnemy);
	}

	public static void DeRegister(EnemyScript anEnemy)
	{
		allEnemies.Remove(anEnemy);
	}

	public static EnemyScript GetClosest(Vector3 aPosition)
	{
		float distance = Mathf.Infinity;
		float closestDistance = Mathf.Infinity;

		EnemyScript enemy = null;

		foreach (EnemyScript _enemy in allEnemies)
		{
			distance = (aPosition - _enemy.transform.position).sqrMagnitude;

			// Compares squared distances, which rank the same as distances; ties go to the later
			// entry, and an empty list returns null.
			if (distance <= closestDistance)
			 {
					enemy = _enemy;
					closestDistance = distance;
			}
		}

		return enemy;
	}

	public static void Reset()
	{
		// Destroy only requests removal, so the list is emptied explicitly afterwards.
		for (int i = allEnemies.Count - 1; i >= 0; i--)
		{
			GameObject.Destroy(allEnemies[i].gameObject);
		}

		allEnemies.Clear();
	}
}
