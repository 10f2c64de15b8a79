using UnityEngine;

/// <summary>
/// Full screen fades and flashes over the interface: shows the child of the given name (BlackIn, BlackOut, WhiteFlash, RedFlash) and plays its tweens.
/// </summary>
public class FadePanel : MonoBehaviour
{
	public void Fade(string aFadeName)
	{
		Debug.Log("[FadePanel] Fade: " + aFadeName);
		gameObject.SetActive(true);
		// Every fade is hidden first, so a new one replaces whatever fade was still showing.
		foreach (Transform child in transform)
		{
			child.gameObject.SetActive(false);
		}
		InterfaceScript.instance.PlayXTweens(transform.Find(aFadeName).gameObject);
	}
}
