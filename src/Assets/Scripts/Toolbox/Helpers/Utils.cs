/*
 * Gathers small static helpers: minute-second formatting, freeing unused assets and memory, child
 * searches, and writing or reading objects to files with BinaryFormatter.
 */
using UnityEngine;
using System.IO;
using System.Runtime.Serialization.Formatters.Binary;

public static class Utils
{
	public static string ConvertTimeToStringMSS(int aMilliseconds)
	{
		// Example: 125400 ms gives 125 s and prints as 2:05. Leftover milliseconds are dropped,
		// and minutes are not wrapped into hours.
		int seconds = aMilliseconds / 1000;
		return (seconds / 60) + ":" + (seconds % 60).ToString("00");
	}

	public static float RandomPercentage()
	{
		return Random.value;
	}

	public static void ClearSomeMemory()
	{
		Resources.UnloadUnusedAssets();
		System.GC.Collect();
	}

	public static GameObject FindTopParentWithTag(GameObject anObject, string aTag)
	{
		return anObject.FindTopParentWithTag(aTag);
	}

	public static GameObject FindChild(GameObject anObject, string aName)
	{
		foreach (Transform child in anObject.GetComponentsInChildren<Transform>(true))
		{
			// Inactive descendants are searched too, and the object itself is skipped. The first
			// match in hierarchy order wins; with no match the result is null.
			if (child != anObject.transform && child.name == aName) { return child.gameObject; }
		}
		return null;
	}

	public static void Save(string aFullPath, object anObject)
	{
		using (FileStream fileStream = File.Create(aFullPath)) { new BinaryFormatter().Serialize(fileStream, anObject); }
	}

	public static T Load<T>(string aFullPath)
	{
		// A missing file gives default(T), which is null for reference types, rather than an
		// exception.
		if (!File.Exists(aFullPath)) { return default(T); }
		using (FileStream fileStream = File.OpenRead(aFullPath)) { return (T)new BinaryFormatter().Deserialize(fileStream); }
	}
}
