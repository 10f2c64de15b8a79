/*
 * isMobile is true only on the Android and iOS players.
 */
using UnityEngine;

public class PlatformData
{
	public bool isMobile
	{
		get { return Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer; }
	}
}
