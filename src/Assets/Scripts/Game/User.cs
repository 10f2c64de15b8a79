/*
 * Keeps details and progress, saved together as a two-item array in User.dat; a null from
 * Utils.Load gives fresh defaults, and the indices below follow Save's order.
 */
using UnityEngine;

public static class User
{
	public static UserDetailsData details;
	public static UserProgressData progress;

	private static string FullPath()
	{
		return Application.persistentDataPath + "/User.dat";
	}

	public static void Load()
	{
		object[] data = Utils.Load<object[]>(FullPath()) ?? new object[] { new UserDetailsData(), new UserProgressData() };
		details = (UserDetailsData)data[0];
		progress = (UserProgressData)data[1];
		Debug.Log("[User] Loaded...");
	}

	public static void Save()
	{
		Utils.Save(FullPath(), new object[] { details, progress });
		Debug.Log("[User] Saved...");
	}
}
