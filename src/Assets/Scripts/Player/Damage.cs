/*
 * Sends damage from a player to any hit object by looking up the name of the hit object's layer
 * and calling Damage on the matching script type. The script is taken from the topmost parent
 * tagged "Damageable", so hits on child colliders reach the owner. It returns true only when a
 * matching script was found and damaged; layers not listed, or a parent without that script, give
 * false.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Damage
{
    private static Dictionary<string, int> cv;

    /// <summary>
    /// Defaults to one point of damage.
    /// </summary>
    public static bool Object(GameObject anObject, PlayerScript aPlayer) { return Object(anObject, aPlayer, 1); }
    public static bool Object(GameObject anObject, PlayerScript aPlayer, int aDamage)
    {
        var layerName = LayerMask.LayerToName(anObject.layer);
        
        var hitObject = Utils.FindTopParentWithTag(anObject, "Damageable");
        switch(layerName)
        {
            case "Players":
                PlayerScript	theBehaviour = hitObject.GetComponent<PlayerScript>();
                if (theBehaviour != null) { theBehaviour.Damage(aPlayer, aDamage); return true; }
                break;
            case "Enemies":
                EnemyScript		theEnemyBehaviour = hitObject.GetComponent<EnemyScript>();
                if (theEnemyBehaviour != null) { theEnemyBehaviour.Damage(aPlayer, aDamage); return true; }
                break;
            case "Destructibles":
            // Destructibles and buildings share DestructibleScript; both soldier layers share
            // SoldierScript below.
            case "Buildings":
                DestructibleScript theDestructible = hitObject.GetComponent<DestructibleScript>();
                if (theDestructible != null) { theDestructible.Damage(aPlayer, aDamage); return true; }
                break;
				case "Civilians":
                CivilianScript theCivilian = hitObject.GetComponent<CivilianScript>();
                if (theCivilian != null) { theCivilian.Damage(aPlayer, aDamage); return true; }
                break;
			case "EnemySoldiers":
			case "FriendlySoldiers":
                SoldierScript soldier = hitObject.GetComponent<SoldierScript>();
                if (soldier != null) { soldier.Damage(aPlayer, aDamage); return true; }
                break;
	}
			
        return false;
    }
}
