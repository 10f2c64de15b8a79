// Stand-in for the games portal's leaderboards API (ThirdPartyApi).
using System.Collections.Generic;
using UnityEngine;

public static class ThirdPartyApi
{
	public static void ShowLeaderboards(Dictionary<string, object> aData)
	{
		string shown = string.Empty;
		foreach (KeyValuePair<string, object> pair in aData)
			shown += " " + pair.Key + "=" + pair.Value;
		Debug.Log("[ThirdPartyApi] ShowLeaderboards:" + shown);
	}
}
