/*
 * Holds shared state for all live players: the player layer, the list of registered players, the
 * first registered player and the parent object for players. Initialize must run before any
 * PlayerScript Awake, which reads parentObject and allPlayers and then calls Register. Players add
 * themselves through Register and leave through DeRegister, and the query methods search that
 * list.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Players {
	
	public static LayerMask layer;
	/// <summary>
	/// Set only by Register, and only when the list is empty. DeRegister and Reset leave it
	/// unchanged.
	/// </summary>
	public static PlayerScript currentPlayer;
    public static List<PlayerScript> allPlayers;
	public static GameObject parentObject;
	
    public static void Initialize () {

		layer = LayerMask.NameToLayer("Players");
		allPlayers = new List<PlayerScript>();
		
		parentObject = GameObject.Find("_Players");
		if(parentObject == null) parentObject = new GameObject("_Players");
        
        Debug.Log("[Players] Available...");
	}
	
	public static PlayerScript Create (string aPlayer) {
		
		GameObject newPlayer = Loader.LoadGameObject("Players/" + aPlayer);
		
		return newPlayer.GetComponent<PlayerScript>();
	}
	
	/// <summary>
	/// The old player deregisters first, so if it was the only one the list is empty when the new
	/// player registers, and the new player becomes currentPlayer.
	/// </summary>
	public static PlayerScript Replace (string aPlayer) {

		currentPlayer.DestroyPlayer();
        PlayerScript playerScript = Create(aPlayer);
        Cameras.SetTarget(playerScript.gameObject);
		
		return playerScript;
	}

    public static void AllowInput(bool aState)
    {
        foreach (PlayerScript playerScript in allPlayers)
        {
            playerScript.allowInput = aState;
        }
    }
	
	public static void Register (PlayerScript aPlayer) {
		if(allPlayers.Count == 0) currentPlayer = aPlayer;
		allPlayers.Add(aPlayer);
	}
	
	public static void DeRegister (PlayerScript aPlayer) {
		allPlayers.Remove(aPlayer);
	}
	
	/// <summary>
	/// Compares only signed z, so any point behind a player counts as in range. With a player at z
	/// 100 and a range of 30, z 120 and z 50 return true, while z 140 returns false.
	/// </summary>
	public static bool IsPlayerInRange (Vector3 aPosition, float aRange) {
		foreach(var playerScript in allPlayers) {
			if(((aPosition.z - playerScript.gameObject.transform.position.z) <= aRange)) return true;;
		}
		return false;
	}
	
	public static PlayerScript GetPlayerInRange (Vector3 aPosition, float aRange) {
		float distance = Mathf.Infinity;
		float range = aRange * aRange;
		foreach(var playerScript in allPlayers) {
			// Ignores height by giving the player the point's y, and compares squared distances.
			// Returns the first match in list order, not the nearest one.
			distance = (aPosition - playerScript.transform.position.SetY(aPosition.y)).sqrMagnitude;
			if(distance <= range) {
				return playerScript;
			}
		}
		return null;
	}

	public static PlayerScript GetClosest (Vector3 aPosition) {
		
		float distance = Mathf.Infinity;
		float distanceCurrent = Mathf.Infinity;
		PlayerScript playerCurrent = null;
		
		foreach(var player in allPlayers) {
			distance = (aPosition - player.transform.position).sqrMagnitude;
			// Because the test uses <=, a tie goes to the later player. An empty list returns
			// null.
			if(distance <= distanceCurrent) {
				playerCurrent = player;
				distanceCurrent = distance;
			}
		}
		return playerCurrent;
	}
	
	public static void StoreScoreToUserDetails () {
		StoreScoreToUserDetails(currentPlayer);
	}
	
	public static void StoreScoreToUserDetails (PlayerScript aPlayerScript) {
        User.progress.score = aPlayerScript.score;
    }
	
	public static void Reset () {
		// Destroys the players from the end of the list, then clears the list directly instead of
		// waiting for DeRegister.
		for(int i = allPlayers.Count - 1; i >= 0; i--) {
			Object.Destroy(allPlayers[i].gameObject);
		}
		allPlayers.Clear();
	}
	
}
