/*
 * Runs in both edit mode and play mode. On enable it loads every GameObject under Resources
 * "Prefabs/Players", keeps those with a PlayerScript, and appends any not already listed. The
 * serialized list therefore grows over time, but it is never pruned or reordered.
 */
using UnityEngine;
using System.Collections.Generic;

[ExecuteInEditMode]
public class PlayerSelectScript : MonoBehaviour{

	[ReadOnly]public List<GameObject> availablePlayersList;

	private void OnEnable(){
		List<GameObject> playerList = new List<GameObject>();
		GameObject[] playerArray = Resources.LoadAll<GameObject>("Prefabs/Players");
		foreach (GameObject anObject in playerArray){
			PlayerScript playerScript = anObject.GetComponent<PlayerScript>();
			if (playerScript == null){
				continue;
			}
			playerList.Add(anObject);
		}

		foreach (GameObject playerGameObject in playerList){
			if (!this.availablePlayersList.Contains(playerGameObject)) {
				this.availablePlayersList.Add(playerGameObject);
			}
		}
	}
}
