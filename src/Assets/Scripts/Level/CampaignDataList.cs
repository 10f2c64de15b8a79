/*
 * Collects the asset names of the text files in four Resources folders when an instance is made.
 * Each list is read once and is not refreshed later.
 */
using UnityEngine;
using System.Collections.Generic;

public class CampaignDataList
{
	public List<string> bonusMissions = Names("Data/Missions/BonusMissions");
	public List<string> customMissions = Names("Data/Missions/CustomMissions");
	public List<string> bonusLevels = Names("Data/Levels/BonusLevels");
	public List<string> customLevels = Names("Data/Levels/CustomLevels");

	private static List<string> Names(string aFolder)
	{
		List<string> names = new List<string>();
		foreach (TextAsset textAsset in Resources.LoadAll<TextAsset>(aFolder)) { names.Add(textAsset.name); }
		return names;
	}
}
