/*
 * Keeps a global registry of live pickups, their layer and the scene root they are parented under;
 * Initialize must run before any pickup registers, since the list starts null.
 */
using UnityEngine;
using System.Collections.Generic;

public static class PickUps {
  public enum Types { None, Score, Credits, Lives, Armor, Random, RandomSpecialAttack, AirStrike, ArtilleryStrike, Troops, Bomb, Shield }
  // types not implemented yet (i.e. unity prefabs not completed)
  public static List<string> pickupsNotImplemented = new List<string>() {"PickUpArmor_Prefab", "PickUpRandom_Prefab"};

  public static LayerMask layer;
  
  public static List<PickUpScript> allPickUps;
  
  public static GameObject parentObject;
  
  public static void Initialize() {
    layer = LayerMask.NameToLayer("PickUps");
    allPickUps = new List<PickUpScript>();
    parentObject = GameObject.Find("_PickUps");
    // Reuses an existing _PickUps object in the scene, otherwise creates one.
    if (parentObject==null) parentObject = new GameObject("_PickUps");
    Debug.Log("[PickUps] Available...");
  }
  
  /// <summary>
  /// Clones the prefab and positions it; registration follows when the clone's Start runs.
  /// </summary>
  public static PickUpScript Create(Vector3 aPosition, GameObject aPickUp) {
    GameObject instance = GameObjectExtensions.Clone(aPickUp);
    instance.transform.position = aPosition;
    return instance.GetComponent<PickUpScript>();
  }
  
  public static void Register(PickUpScript aPickup) {
    allPickUps.Add(aPickup);
  }
  
  public static void DeRegister(PickUpScript aPickup) {
    allPickUps.Remove(aPickup);
  }
  
  public static void Reset() {
    // Destroy here skips DestroyPickUp, so nothing deregisters; the list is emptied explicitly
    // afterwards.
    for (int i=allPickUps.Count-1; i>=0; i--) {
      Object.Destroy(allPickUps[i].gameObject);
    }
    allPickUps.Clear();
  }
}  
