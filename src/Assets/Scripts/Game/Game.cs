/*
 * Shared game data; Pause sets timeScale to 0, freezing scaled time, and UnPause restores it to 1.
 */
using UnityEngine;

public static class Game
{
	public static GameDetailsData details = new GameDetailsData();
	public static GameStateData state = new GameStateData();
	public static PlatformData platform = new PlatformData();

	public static void Pause()
	{
		state.paused = true;
		Time.timeScale = 0f;
	}

	public static void UnPause()
	{
		state.paused = false;
		Time.timeScale = 1f;
	}
}
