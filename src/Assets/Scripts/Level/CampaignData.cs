/*
 * Serializable campaign settings read by level generation and entity building.
 */
using UnityEngine;
using System;

[Serializable]
public class CampaignData
{
	[Header("Current Campaign")]
	[ReadOnly] public string name = "Default";
	
	[Header("Custom Level Settings")]
	
	[Tooltip("Forces to load and use a custom made level.")]
	public bool useCustomStartLevel = true;
	
	/// <summary>
	/// Level.Load reads it from Data/Levels/CustomLevels/, and it is used only for the very first
	/// level when neither the bonus nor the custom roll hits.
	/// </summary>
	[Tooltip("The name of the custom level. Make sure this matches as in Data/Levels/CustomLevels/")]
	public string customStartLevel = "StartLevel";
	
	/// <summary>
	/// Level.Initialize generates levels until the saved count reaches this, e.g. 2 saved and 5
	/// here builds 3.
	/// </summary>
	[Tooltip("Debug tool. Forces an minimum amount of levels to be build on startup.")]
	[Range(0, 10)] public int preBuildLevels = 0;

	/// <summary>
	/// Compared with Utils.RandomPercentage using less-than, so 0 never picks; the bonus roll is
	/// checked first.
	/// </summary>
	[Tooltip("Percentage chance for a custom level (if available).")]
	[Range(0.0f, 1.0f)] public float chanceForCustomLevel = 0.0f;

	[Tooltip("Percentage chance for a custom bonus level (if available).")]
	[Range(0.0f, 1.0f)]	public float chanceForBonusLevel = 0.0f;
	

	[Header("Random Level Settings")]

	[Tooltip("Minimum amount of missions for each new level.")]
	[Range(1, 9)] public int minAmountOfMissions = 3;
	
	/// <summary>
	/// Level.Generate draws Random.Range(min, max+1), so 3 and 9 give 3 to 9 missions inclusive.
	/// </summary>
	[Tooltip("Maximum amount of missions for each new level.")]
	[Range(1, 9)] public int maxAmountOfMissions = 9;
	
	[Tooltip("Maximum amount of custom missions per level.")]
	[Range(1, 9)] public int maxAmountOfCustomMissions = 1;
	
	[Tooltip("Maximum amount of custom bonus missions per level.")]
	[Range(1, 9)] public int maxAmountOfBonusMissions = 1;
	
	[Header("Custom Mission Settings")]
	
	[Tooltip("Skip the MissionSelectPanel when continuing in ResultsPanel")]
	public bool skipMissionSelect = false;
	
	[Tooltip("Percentage chance for a custom mission (if available).")]
	[Range(0.0f, 1.0f)] public float chanceForCustomMission = 0.0f;
	
	[Tooltip("Percentage chance for a custom bonus mission (if available).")]
	[Range(0.0f, 1.0f)] public float chanceForBonusMission = 0.0f;
	
	
	[Header("Random Mission Settings")]

	[Tooltip("Minimum amount of blocks per mission.")]
	[Range(2, 10)] public int minAmountOfBlocks = 4;
	
	[Tooltip("Maximum amount of blocks per mission.")]
	[Range(2, 10)] public int maxAmountOfBlocks = 6;
	
	[Tooltip("Allow duplicate blocks. If false it will try to build missions with unique blocks.")]
	public bool allowDuplicateBlocks = true;

	[Tooltip("When false missions will be built with all blocks available, else it will only use blocks from a specific setting. E.g. Industrial.")]
	public bool useSettings = true;

	[Tooltip("Use random setting per new mission built. If false it will only build missions with the defaultSetting below.")]
	public bool randomSetting = true;
	
	[Tooltip("The default setting when randomSetting is false.")]
	public Mission.Settings defaultSetting;

	[Tooltip("Use a random ambient when creating new missions.")]
	public bool randomAmbient = true;

	[Tooltip("Default ambient to use when randomAmbient is false.")]
	public string defaultAmbient = "DefaultAmbient";
	
	/// <summary>
	/// BlockEntityData treats missing campaign data as false and never replaces in preview.
	/// </summary>
	[Tooltip("Debug toggle. When building a pickup when building a mission a random one will be placed instead of the user defined one.")]
	public bool buildRandomSpecialAttacks = true;
}
