/*
 * Draws random block names, as World/name, from the text assets under Resources
 * Data/Blocks/<world>.
 */
using UnityEngine;
using System.Collections.Generic;

public static class Block
{
	public enum Entities
	{
		Misc,
		Foliage,
		Buildings,
		Destructibles,
		Enemies,
		Soldiers,
		PickUps
	}

	public static void Initialize()
	{
		Debug.Log("[Block] Available...");
	}

	public static List<string> AddBlocks(Mission.Worlds aWorld, int anAmount)
	{
		List<string> available = new List<string>();
		foreach (TextAsset textAsset in Resources.LoadAll<TextAsset>("Data/Blocks/" + aWorld)) { available.Add(aWorld + "/" + textAsset.name); }

		List<string> blocks = new List<string>();
		// Ends early when the pool runs out, so without duplicates 3 available blocks and 5 asked
		// gives 3.
		for (int i = 0; i < anAmount && available.Count > 0; i++)
		{
			string block = available[Random.Range(0, available.Count)];
			blocks.Add(block);
			if (!Campaign.campaignData.allowDuplicateBlocks) { available.Remove(block); }
		}
		return blocks;
	}
}
