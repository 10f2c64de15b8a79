/*
 * Initialize only logs availability; Update is an empty hook.
 */
using UnityEngine;


public static class Debugs
{
	public static void Initialize()
	{
		Debug.Log("[Debugs] Available...");
	}

	public static void Update()
	{
	}
}
