/*
 * Owns the _Cameras parent, found or made by Initialize, which must run before Create since Create
 * parents the new camera to it. Create makes a MainCamera-tagged camera with a disabled
 * CameraScript and keeps it as current; Enable, SetTarget and AddShake all act on that one script.
 */
using UnityEngine;

public static class Cameras
{
	public static GameObject parentObject;
	public static CameraScript currentCameraScript;

	public static void Initialize()
	{
		parentObject = GameObject.Find("_Cameras");
		if (parentObject == null)
		{
			parentObject = new GameObject("_Cameras");
		}
		Debug.Log("[Cameras] Available...");
	}

	// The camera stays where it is set until Enable makes it follow its target
	public static CameraScript Create(GameObject aTarget)
	{
		GameObject camera = new GameObject("Camera");
		camera.tag = "MainCamera";
		camera.AddComponent<Camera>();
		camera.transform.parent = parentObject.transform;
		currentCameraScript = camera.AddComponent<CameraScript>();
		currentCameraScript.enabled = false;
		SetTarget(aTarget);
		return currentCameraScript;
	}

	public static void Enable()
	{
		currentCameraScript.enabled = true;
	}

	public static void SetTarget(GameObject aTarget)
	{
		currentCameraScript.target = aTarget.transform;
	}

	public static void AddShake(float anAmount)
	{
		currentCameraScript.shake += anAmount;
	}

	public static void Reset()
	{
		foreach (Transform child in parentObject.transform)
		{
			// Destroy waits until the frame ends, so the loop still walks every child.
			Object.Destroy(child.gameObject);
		}
	}
}
