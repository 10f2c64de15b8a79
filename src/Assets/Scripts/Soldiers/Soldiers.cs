/*
 * Keeps the static registry of live soldier units and creates them from prefabs by type.
 * Initialize must run first: it resolves the two soldier layers, creates the list and finds or
 * creates the _Soldiers parent that SoldierScript.Initialize attaches units to. Units add and
 * remove themselves through Register and DeRegister. The query methods pick the nearest enemy or
 * friendly by squared distance, GetClosestTarget falls back to civilians for enemy seekers, and
 * Reset destroys every registered unit.
 */
using System.Collections.Generic;
using UnityEngine;

public static class Soldiers
{
	public enum Types
    {
        /// <summary>
        /// Friendly is 0 and the enemy types are 1 to 3; CreateRandomEnemy depends on this order.
        /// </summary>
        Friendly,
        Fighter,
        Bomber,
        Psychic
    };

    // Public Vars
    public static LayerMask layerFriendly;
    /// <summary>
    /// Holds the layer index from NameToLayer, which callers cast to int as a layer number rather
    /// than using it as a bitmask; NameToLayer gives -1 for an unknown layer name.
    /// </summary>
    public static LayerMask layerEnemy;

    // Internal
    public static List<SoldierScript> allSoldiers;

    // Objects & Components
    public static GameObject parentObject;

    public static void Initialize()
    {
        // Layermasks
        layerFriendly = LayerMask.NameToLayer("FriendlySoldiers");
        layerEnemy = LayerMask.NameToLayer("EnemySoldiers");

        // Variables
        allSoldiers = new List<SoldierScript>();

        // Find, or create the _Soldiers object
        parentObject = GameObject.Find("_Soldiers");
        if (parentObject == null)
        {
            parentObject = new GameObject("_Soldiers");
        }

        Debug.Log("[Soldiers] Available...");
    }

    public static SoldierScript Create(Vector3 aPosition)
    {
        return Create(aPosition, Types.Friendly);
    }

    public static SoldierScript Create(Vector3 aPosition, Types aType)
    {
        GameObject aSoldier = null;
        SoldierScript aSoldierScript = null;

        switch (aType)
        {
            case Types.Fighter:
                aSoldier = Loader.LoadGameObject("Soldiers/Fighter_Prefab");
                break;
            case Types.Bomber:
                aSoldier = Loader.LoadGameObject("Soldiers/Bomber_Prefab");
                break;
            case Types.Psychic:
                aSoldier = Loader.LoadGameObject("Soldiers/Psychic_Prefab");
                break;
            case Types.Friendly:
                aSoldier = Loader.LoadGameObject("Soldiers/Soldier_Prefab");
                break;
        }

        if (aSoldier != null)
        {
            aSoldier.transform.position = aPosition;
            aSoldierScript = aSoldier.GetComponent<SoldierScript>();
            // Returns null when no prefab was loaded or it carries no SoldierScript; only the
            // latter is logged.
            if (aSoldierScript == null)
            {
                Debug.Log("[Soldiers] Create(). We just loaded a soldier prefab without a proper SoldierScript.");
            }
        }

        return aSoldierScript;
    }

    public static SoldierScript CreateRandomEnemy(Vector3 aPosition, Vector3 aLookDirection)
    {
        // Values 1 to 3 map to Fighter, Bomber and Psychic, so Friendly is never picked.
        int aRandomSoldierType = Random.Range(1, 4); // Max is exclusive
        SoldierScript aSoldierScript = Soldiers.Create(aPosition, (Types) aRandomSoldierType);
        // Faces the new unit along aLookDirection by looking at a point 10 units ahead;
        // PsychicScript takes its run direction from this facing.
        aSoldierScript.gameObject.transform.LookAt(aPosition + (aLookDirection * 10f));

        return aSoldierScript;
    }

    public static void Register(SoldierScript aSoldier)
    {
        allSoldiers.Add(aSoldier);
    }

    public static void DeRegister(SoldierScript aSoldier)
    {
        allSoldiers.Remove(aSoldier);
    }

    public static SoldierScript GetClosest(Vector3 aPosition)
    {
        return GetClosest(aPosition, false);
    }

    /// <summary>
    /// enemySoldiersOnly true keeps only non-Friendly types and false keeps only Friendly ones; no
    /// mode searches both.
    /// </summary>
    public static SoldierScript GetClosest(Vector3 aPosition, bool enemySoldiersOnly)
    {
        float aMagnitude = float.PositiveInfinity;
        float aMinimumMagnitude = float.PositiveInfinity;
        SoldierScript aSoldier = null;

        foreach (SoldierScript soldier in allSoldiers)
        {
            if (enemySoldiersOnly && soldier.type == Types.Friendly)
                continue;

            if (!enemySoldiersOnly && soldier.type != Types.Friendly)
                continue;

            // Squared distance avoids a square root without changing the order; with <=, a tie
            // goes to the later entry, and no match at all returns null.
            aMagnitude = (aPosition - soldier.transform.position).sqrMagnitude;
            if (aMagnitude <= aMinimumMagnitude)
            {
                aSoldier = soldier;
                aMinimumMagnitude = aMagnitude;
            }
        }

        return aSoldier;
    }

    public static List<FriendlySoldierScript> GetAllFriendlies()
    {
        var aList = new List<FriendlySoldierScript>();

        foreach (SoldierScript soldier in allSoldiers)
        {
            if (soldier.type == Types.Friendly)
            {
                // Every Friendly-typed entry must be a FriendlySoldierScript, or this cast throws
                // InvalidCastException.
                aList.Add((FriendlySoldierScript)soldier);
            }
        }

        return aList;
    }

    public static GameObject GetClosestTarget(Vector3 aPosition)
    {
        return GetClosestTarget(aPosition, true);
    }

    /// <summary>
    /// isFriendly describes the seeker: a friendly seeker gets the closest enemy soldier, while an
    /// enemy seeker gets the closest friendly soldier or, failing that, the closest civilian. Null
    /// when nothing qualifies.
    /// </summary>
    public static GameObject GetClosestTarget(Vector3 aPosition, bool isFriendly)
    {
        GameObject aGameObject = null;
        SoldierScript aSoldierScript = null;

        if (isFriendly)
        {
            aSoldierScript = GetClosest(aPosition, true);
        }
        else
        {
            aSoldierScript = GetClosest(aPosition, false);
        }

        if (aSoldierScript != null)
        {
            aGameObject = aSoldierScript.gameObject;
        }
        else if (!isFriendly)
        {
            CivilianScript aCivilianScript = Civilians.GetClosest(aPosition);
            if (aCivilianScript != null)
            {
                aGameObject = aCivilianScript.gameObject;
            }
        }

        return aGameObject;
    }

    public static void Reset()
    {
        // Destroys every registered object directly, without DestroySoldier, so no pickups or
        // effects spawn, then empties the list itself.
        for (int i = allSoldiers.Count - 1; i >= 0; i--)
        {
            Object.Destroy(allSoldiers[i].gameObject);
        }
        allSoldiers.Clear();
    }
}
