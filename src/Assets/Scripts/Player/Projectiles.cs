/*
 * Keeps a shared registry of live projectiles, their collision layer settings and a scene object
 * to parent them under. Initialize must run first, since it creates the list that Register,
 * DeRegister and Reset use.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Projectiles {
			
	public static LayerMask layer;
	public static LayerMask hitLayers;
	public static List <ProjectileScript> allProjectiles;
	public static GameObject parentObject;
	
	public static void Initialize () {
		layer = LayerMask.NameToLayer ("Projectiles");
		// Bit mask with layers 0, 8, 9, 10 and 14 through 17 set, used as the hit filter.
		hitLayers = 1 << 0 | 1 << 8 | 1 << 9 | 1 << 10 | 1 << 14 | 1 << 15 | 1 << 16 | 1 << 17;
		allProjectiles = new List <ProjectileScript> ();
		parentObject = GameObject.Find ("_Projectiles");
		
		if (parentObject == null) {
			parentObject = new GameObject ("_Projectiles");
		}
		Debug.Log ("[Projectiles] Available...");
	}
	
	public static void Register (ProjectileScript aProjectile) {
		allProjectiles.Add (aProjectile);
	}
	
	public static void DeRegister (ProjectileScript aProjectile) {
		allProjectiles.Remove (aProjectile);
	}
	
	public static void Reset () {
		for(int i = allProjectiles.Count - 1; i >= 0; i--) {
        	GameObject.Destroy (allProjectiles [i].gameObject);
        }
        allProjectiles.Clear ();
	}
	
} // Projectiles
