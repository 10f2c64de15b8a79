/*
 * Builds _Ambient with its AmbientScript and a directional Sun only when no _Ambient exists, then
 * wraps the first light under it in AmbientData. Set initializes on first use and passes the name
 * to VertexBake; RandomAmbient returns the campaign default unless random ambients are on, then
 * any asset name in Data/VertexBake.
 */
using UnityEngine;

public static class Ambient
{
	public static bool initialized = false;
	public static GameObject parentObject;
	public static AmbientScript ambientScript;
	public static AmbientData currentAmbientData;

	public static void Initialize()
	{
		parentObject = GameObject.Find("_Ambient");
		if (parentObject == null)
		{
			parentObject = new GameObject("_Ambient");
			parentObject.AddComponent<AmbientScript>();
			GameObject sun = new GameObject("Sun");
			sun.AddComponent<Light>().type = LightType.Directional;
			sun.transform.parent = parentObject.transform;
			sun.transform.rotation = Quaternion.Euler(50, -30, 0);
		}
		ambientScript = parentObject.GetComponent<AmbientScript>();
		currentAmbientData = new AmbientData(parentObject.GetComponentInChildren<Light>());
		initialized = true;
		Debug.Log("[Ambient] Available...");
	}

	// Applies the ambient of that name (a file in Resources Data/VertexBake) through VertexBake
	public static void Set(string anAmbientName)
	{
		if (!initialized)
		{
			Initialize();
		}
		Debug.Log("[Ambient] Set: " + anAmbientName);
		VertexBake.Set(anAmbientName);
	}

	public static string RandomAmbient()
	{
		if (!Campaign.campaignData.randomAmbient)
		{
			return Campaign.campaignData.defaultAmbient;
		}
		TextAsset[] ambients = Resources.LoadAll<TextAsset>("Data/VertexBake");
		// An empty folder throws here: Random.Range(0, 0) returns 0 and the array has no item.
		return ambients[Random.Range(0, ambients.Length)].name;
	}
}
