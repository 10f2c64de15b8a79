/*
 * Keeps the static registry of living civilians and the scene object they are parented under.
 * Initialize must run before any civilian starts, since it creates the list that Register adds to.
 * Civilians add and remove themselves, GetClosest does a linear search over them, and Reset
 * destroys them all between missions.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Civilians
{
	public static LayerMask					layer;
	public static List<CivilianScript> 		allCivilians;
	public static GameObject 				parentObject;

	public static void Initialize()
	{	
		layer = LayerMask.NameToLayer ("Civilians");
		allCivilians = new List<CivilianScript>();
        parentObject = GameObject.Find("_Civilians");
        if (parentObject == null)
        {
            parentObject = new GameObject("_Civilians");
        }
        Debug.Log("[Civilians] Available...");
	}

	public static void Register(CivilianScript aCivilian)
	{
		allCivilians.Add(aCivilian);
	}
	
	public static void DeRegister (CivilianScript aCivilian)
	{
		allCivilians.Remove(aCivilian);
	}
	
    /// <summary>
    /// Squared distances avoid the square root and keep the same ordering. The &lt;= test gives
    /// ties to the later entry, and an empty list returns null.
    /// </summary>
    public static CivilianScript GetClosest(Vector3 aPosition)
	{
        float lastDistance = Mathf.Infinity;
        CivilianScript closestCivilian = null;
        float distance;

        foreach (var civilian in allCivilians)
        {
            distance = (aPosition - (civilian.transform.position)).sqrMagnitude;
            if (distance <= lastDistance)
            {
                closestCivilian = civilian;
                lastDistance = distance;
            }
        }
        
        return closestCivilian;
	}

	/// <summary>
	/// Destroying the GameObject does not call DestroyCivilian, so nothing is removed from the list
	/// during the loop; Clear then empties it.
	/// </summary>
	public static void Reset()
    {
        for (int i = allCivilians.Count - 1; i >= 0; i--)
        {
            MonoBehaviour.Destroy(allCivilians[i].gameObject);
        }
        
        allCivilians.Clear();
    }
}
