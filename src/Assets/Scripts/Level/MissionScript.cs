/*
 * Completes the active mission once the current player's z reaches the Finishline object's z;
 * Retry and Quit forward to Mission.
 */
using UnityEngine;

public class MissionScript : MonoBehaviour
{
	public static MissionScript instance { get; private set; }

	[ReadOnly] public MissionData currentMission;

	private GameObject finishline;

	private void Awake()
	{
		instance = this;
	}

	private void Update()
	{
		if (!Mission.active || Players.currentPlayer == null) { return; }
		// Searched by name each frame until it is found, then cached.
		if (finishline == null) { finishline = GameObject.Find("Finishline"); }
		if (finishline != null && Players.currentPlayer.transform.position.z >= finishline.transform.position.z)
		{
			Debug.Log("[MissionScript] The player passed the finish line.");
			Mission.Complete(); // Stops the mission, so this happens once.
		}
	}

	public void Retry()
	{
		Mission.Retry();
	}

	public void Quit()
	{
		// Rebuilding after the reset leaves a mission ready for the menu's next Play.
		Mission.Reset();
		Mission.Build();
	}
}
