/*
 * Loads prefabs from Resources/Prefabs and materials from Resources/Materials by a path relative
 * to those folders.
 */
using UnityEngine;

public static class Loader
{
	public static GameObject LoadGameObject(string aPath)
	{
		GameObject instance = Object.Instantiate(Resources.Load<GameObject>("Prefabs/" + aPath));
		instance.name = instance.name.Replace("(Clone)", "");
		return instance;
	}

	public static Material LoadMaterial(string aPath)
	{
		return LoadMaterial(aPath, false);
	}

	public static Material LoadMaterial(string aPath, bool anInstance)
	{
		Material material = Resources.Load<Material>("Materials/" + aPath);
		// With anInstance true the caller gets a private copy, so editing it leaves the shared
		// asset untouched.
		return anInstance ? Object.Instantiate(material) : material;
	}
}
