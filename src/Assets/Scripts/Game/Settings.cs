/*
 * Loads and saves the three option groups as one object array in Settings.dat; Load must run
 * before any group is read, and a null from Utils.Load means defaults.
 */
using UnityEngine;

public static class Settings
{
	public static GameSpecificsData gameSpecifics;
	public static AudioData audio;
	public static GraphicsData graphics;

	private static string FullPath()
	{
		return Application.persistentDataPath + "/Settings.dat";
	}

	public static void Load()
	{
		object[] data = Utils.Load<object[]>(FullPath()) ?? new object[] { new GameSpecificsData(), new AudioData(), new GraphicsData() };
		// Indices follow the order Save writes.
		gameSpecifics = (GameSpecificsData)data[0];
		audio = (AudioData)data[1];
		graphics = (GraphicsData)data[2];
		Debug.Log("[Settings] Loaded...");
	}

	public static void Save()
	{
		Utils.Save(FullPath(), new object[] { gameSpecifics, audio, graphics });
		Debug.Log("[Settings] Saved...");
	}
}
