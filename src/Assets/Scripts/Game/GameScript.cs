using UnityEngine;

public class GameScript : MonoBehaviour
{
	public static GameScript instance { get; private set; }

	private void Awake()
	{
		instance = this;
		// Settings and User load first: the Build below creates the player from
		// User.details.player.
		Settings.Load();
		User.Load();
		Mission.InitializeManagers();
		Mission.Build(); // The menu's Play starts this mission, so it needs its player and finish line.
		Debug.Log("[GameScript] Game booted.");
	}

	private void Update()
	{
		Cheats.Update();
		Debugs.Update();
	}

	public void SaveUserData()
	{
		User.Save();
	}
}
