/*
 * Generates, builds, starts and tears down missions through static state. Generate picks a bonus
 * mission, a custom mission or a random chain of blocks for each slot. Build sets the ambient,
 * creates the level geometry according to missionSource, then spawns the player and camera. Start
 * and Stop toggle the active flag that gameplay scripts check each frame. Next, Previous and Retry
 * move the selection and, when asked, Reset and Build again. Complete and Failed stop play, record
 * the outcome and schedule the interface and save calls.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;
using System.IO;

public static class Mission
{
	public enum MissionSources
	{
		Random,
		Custom,
		Development
	}

    public enum Worlds
    {
        Desert,
        Bonus
    }

	public enum Types
	{
		Random,
		Custom,
		Bonus
	}

	public enum Settings
	{
		Misc,
        Water,
        City,
        Industrial
	}

	private static string missionToLoad = "CustomMissions/StartMission1";
	private static string developmentMission = "DesertRoad1_1";
	public enum States
	{
		New,
		Failed,
		Complete
	}
	
	public static bool								active;
	public static bool								missionBuilt;
	public static MissionData						currentMissionData;
	public static GameObject						parentObject;
	public static MissionScript						missionScript;
	private static float							bonusMissionsBuilt, customMissionsBuilt;
	private static bool								gameOver;
	public static bool								forceBonus;
	public static bool								forceCustom;
	public static int								enemiesBuilt;

	/// <summary>
	/// Chooses how Build creates geometry: a single level prefab, blocks from the generated mission
	/// data, or blocks from the mission file named by missionToLoad.
	/// </summary>
	private static MissionSources missionSource = MissionSources.Development;

	/// <summary>
	/// Reuses an existing "_Mission" object from the scene. A MissionScript is added only when that
	/// object is created here.
	/// </summary>
	public static void Initialize()
	{
		parentObject = GameObject.Find("_Mission");
		if (parentObject == null)
		{
			parentObject = new GameObject("_Mission");
			parentObject.AddComponent<MissionScript>();
		}

		missionScript = parentObject.GetComponent<MissionScript>();
	}

    public static List<MissionData> AddMissions(Worlds aWorld)
	{
        return AddMissions(aWorld, 1);
	}

	public static List<MissionData> AddMissions(Worlds aWorld, int anAmount)
	{
		// The bonus and custom counters are reset per batch, so the maximum counts apply within
		// one call.
		bonusMissionsBuilt = customMissionsBuilt = 0;

        List<MissionData> missions = new List<MissionData>();
		for (int i = 1; i <= anAmount; i++)
		{
			missions.Add(Generate(aWorld, i));
		}

		return missions;
	}

    public static MissionData Generate(Mission.Worlds aWorld, int aNumber)
    {
		MissionData newMissionData = new MissionData();
		 
		// A bonus mission takes priority over a custom one, and a random mission is the fallback.
		if (CanBuildBonusMission())
		{
			newMissionData = Load(Campaign.dataList.bonusMissions[Random.Range(0, Campaign.dataList.bonusMissions.Count)], true);
			newMissionData.type = Types.Bonus;
			bonusMissionsBuilt++;
		}
		else if (CanBuildCustomMission())
		{
			newMissionData = Load(Campaign.dataList.customMissions[Random.Range(0, Campaign.dataList.customMissions.Count)], false);
			newMissionData.type = Types.Custom;
            customMissionsBuilt++;
		}
		else
		{
			// The integer Random.Range excludes its upper bound, hence the +1: with a minimum of 3
			// and a maximum of 5 the count is 3, 4 or 5.
			int blocksAmount = Random.Range(Campaign.campaignData.minAmountOfBlocks, Campaign.campaignData.maxAmountOfBlocks + 1);
            newMissionData.blocks = Block.AddBlocks(aWorld, blocksAmount);
			newMissionData.name = "Mission " + aNumber;
			newMissionData.type = Types.Random;
		}
           
		// World, ambient and number are set for every type; only random missions get a generated
		// name.
		newMissionData.world = aWorld;
		newMissionData.ambient = Ambient.RandomAmbient();
		newMissionData.number = aNumber;

		return newMissionData;
    }

	public static void Build()
	{
		Build(Level.currentLevel);
	}

	public static void Build(LevelData aLevelData)
	{
		Build(aLevelData.missionsData[aLevelData.lastSelectedMission]);
	}

	public static void Build(MissionData aMissionData)
	{
		currentMissionData = aMissionData;
		missionScript.currentMission = currentMissionData;
		enemiesBuilt = 0;

		// Only the Custom case below replaces currentMissionData with the loaded file;
		// missionScript.currentMission keeps the data passed in.
		Ambient.Set(currentMissionData.ambient); // This MUST go here! Because of the enemies built in below methods who use this Ambient to tweak their stats.

		switch (missionSource) 
		{
			case MissionSources.Development:
                GameObject mission = Loader.LoadGameObject("Levels/" + developmentMission);
                mission.transform.parent = parentObject.transform;
				break;
			case MissionSources.Random:
			    BuildBlocks();
				break;
			case MissionSources.Custom:
				currentMissionData = Load();
				BuildBlocks();
				break;
        }

        PlayerScript player = Players.Create(User.details.player);
        CameraScript camera = Cameras.Create(player.gameObject);
        camera.InstaSet(new Vector3(2, 0, 0));

        missionBuilt = true;
    }

    /// <summary>
    /// A forced bonus is one-shot: the flag is cleared as it is used. Otherwise the list must be
    /// non-empty, the random roll must beat the chance, and the batch count must be under the
    /// maximum.
    /// </summary>
    static private bool CanBuildBonusMission()
    {
		if (forceBonus)
		{
			forceBonus = false;
			return true;
		}

        return Campaign.dataList.bonusMissions.Count > 0 && Utils.RandomPercentage() < Campaign.campaignData.chanceForBonusMission && bonusMissionsBuilt < Campaign.campaignData.maxAmountOfBonusMissions;
    }

    static private bool CanBuildCustomMission()
    {
		if (forceCustom)
		{
			forceCustom = false;
			return true;
		}

        return Campaign.dataList.customMissions.Count > 0 && Utils.RandomPercentage() < Campaign.campaignData.chanceForCustomMission && customMissionsBuilt < Campaign.campaignData.maxAmountOfCustomMissions;
    }

    /// <summary>
    /// Blocks are placed 128 units apart along z. With three files: First at 0, Normal at 128, Last
    /// at 256, and the scenery at 384, since currentBlock has already been incremented. With one
    /// file it is Last from the start.
    /// </summary>
    static private void BuildBlocks()
    {
        Debug.Log("-----------------------------------------------------------");
        Debug.Log("[Mission] We're building mission " + currentMissionData.number + " of levelData " + Level.currentLevel.number + ".");

        int currentBlock = 0;
        BlockData.Types blockType = BlockData.Types.First;
        foreach (string fileName in currentMissionData.blocks)
        {
            if (currentBlock == currentMissionData.blocks.Count - 1) { blockType = BlockData.Types.Last; }

            // Each block file is a binary-serialized BlockData stored as a TextAsset under
            // Data/Blocks.
            var memStream = new MemoryStream((Resources.Load<TextAsset>("Data/Blocks/" + fileName)).bytes);
            BinaryFormatter binForm = new BinaryFormatter();
            BlockData blockData = (BlockData)binForm.Deserialize(memStream);
            blockData.fileName = fileName;

            // Block
			GameObject block = blockData.Initialize(blockType);
			if (blockType == BlockData.Types.First)
			{
				blockType = BlockData.Types.Normal;
			}
            block.transform.parent = parentObject.transform;
            block.transform.position += new Vector3(0f, 0f, 128f) * currentBlock;
            currentBlock++;

            // Scenery
            if (blockType == BlockData.Types.Last)
            {
                block = blockData.Initialize(BlockData.Types.Scenery);
                block.transform.parent = parentObject.transform;
				block.transform.position += new Vector3(0f, 0f, 128f) * currentBlock;
            }
        }
    }

    public static void Start()
    {
        // Setting active lets gameplay scripts such as CivilianScript update.
        Players.AllowInput(true);
		Cameras.Enable();
		active = true;
    }

	public static void Stop()
	{
        Players.AllowInput(false);
		active = false;
	}

	public static void Next(bool aRebuild)
	{
        Next(Level.currentLevel, aRebuild);
	}

    public static void Next()
    {
        Next(Level.currentLevel, false);
    }

    public static void Next(LevelData aLevelData, bool aRebuild)
    {
        // At the last mission the level itself advances. Otherwise the index moves forward,
        // clamped to the last mission.
        if (aLevelData.lastSelectedMission == aLevelData.missionsData.Count - 1)
        {
            aLevelData = Level.Next(true);
        }
        else
        {
            aLevelData.lastSelectedMission = Mathf.Min(aLevelData.missionsData.Count - 1, aLevelData.lastSelectedMission + 1);
        }
    
        if (aRebuild)
        {
            Reset();
            Build();
        }
    }

    public static void Previous(bool aRebuild)
    {
        Previous(Level.currentLevel, aRebuild);
    }

    public static void Previous()
    {
        Previous(Level.currentLevel, false);
    }
    
    public static void Previous(LevelData aLevelData, bool aRebuild)
    {
        // At the first mission the level steps back. Otherwise the index moves back, clamped at 0.
        if (aLevelData.lastSelectedMission == 0)
        {
            aLevelData = Level.Previous();
        }
        else
        {
            aLevelData.lastSelectedMission = Mathf.Max(0, aLevelData.lastSelectedMission - 1);
        }

        if (aRebuild)
        {
            Reset();
            Build();
        }
    }

	public static void Retry()
	{
		Retry(true);
	}

	public static void Retry(bool aCheckForRebuild)
	{
        if (aCheckForRebuild)
        {
			// Without a game over, a retry of the same mission data that was built last returns
			// early with the scene kept as it is.
			if (!gameOver) // If the player is not retrying a mission because he/she just got 'game over'
			{
				if (Level.currentLevel.missionsData[Level.currentLevel.lastSelectedMission] == currentMissionData) // No need to rebuild the mission because that version was built before.
				{
					Debug.Log("[Mission] Retry(). <color=red>Retrying the same mission! It was already built so skip it.</color>");
					return;
				}
			}
        }
        
        // Retrying after game over clears the flag and resets score and lives before the rebuild.
        if (gameOver) { gameOver = false; User.progress.score = 0; User.progress.resetLives = true; }

        Reset();
        Build();
    }

	/// <summary>
	/// Stop comes first, so input and updates end before objects are destroyed.
	/// </summary>
	public static void Reset()
	{
		Stop ();
        ClearParentObject();
        ResetManagers();
        Utils.ClearSomeMemory();
		missionBuilt = false;
        active = false;
    }
    
    /// <summary>
    /// Mission's own Initialize runs third. Civilians.Initialize must run before any civilian is
    /// spawned.
    /// </summary>
    public static void InitializeManagers()
    {
        Cameras.Initialize();
        Block.Initialize();
        Initialize();
        Civilians.Initialize();
        Destructibles.Initialize();
        Effects.Initialize();
        Enemies.Initialize();
        Cheats.Initialize();
        Debugs.Initialize();
        Level.Initialize();
        PickUps.Initialize();
        Players.Initialize();
        Projectiles.Initialize();
        Soldiers.Initialize();
    }
    
    public static void ResetManagers()
    {
        Cameras.Reset();
        Civilians.Reset();
        Destructibles.Reset();
        Effects.Reset();
        Enemies.Reset();
        PickUps.Reset();
        Players.Reset();
        Projectiles.Reset();
        Soldiers.Reset();
    }

    /// <summary>
    /// Destroy takes effect at the end of the frame, so the children are still there to iterate.
    /// </summary>
    private static void ClearParentObject()
    {
        foreach (Transform theChild in parentObject.transform)
        {
			if (theChild == parentObject.transform) { continue; } // Skips the disabled parent object...
            MonoBehaviour.Destroy(theChild.gameObject);
        }
    }

    public static void Complete()
    {
        Stop();
        Achievements.UpdateAchievement(new string[] {"FirstBlood", "FirstBloodPartII", "RamboIII", "BloodyMess"});
        Audio.StopAllMusic();
        Audio.PlaySFX("Interface/Hello");
        // The results screen opens after 0.8 seconds and the save after 0.5 seconds.
        InterfaceScript.instance.Invoke("Results", 0.8f);
        Players.StoreScoreToUserDetails(Players.currentPlayer);
        User.progress.lives = Players.currentPlayer.lives;
        currentMissionData.state = States.Complete;
        GameScript.instance.Invoke("SaveUserData", 0.5f);
        Utils.ClearSomeMemory();
    }
    
    public static void Failed()
    {
        Stop();
        // Marks the failure so the next Retry rebuilds and clears score and lives.
        gameOver = true;
        Achievements.UpdateAchievement("ManDown");
        Audio.StopAllMusic();
        Audio.PlaySFX("Effects/Collapse1");
        InterfaceScript.instance.Invoke("GameOver", 1.25f);
        User.progress.score = 0;
        User.progress.resetLives = true;
        currentMissionData.state = States.Failed;
        GameScript.instance.Invoke("SaveUserData", 1f);
        Utils.ClearSomeMemory();
    }

	public static void Save()
	{

	}

	public static MissionData Load()
	{
		return Load(missionToLoad, false);
	}

	public static MissionData Load(string aMissionToLoad, bool aBonusMission)
	{
        string mission = aMissionToLoad;
        // A bare name gets a folder: for example "Foo" as a bonus mission becomes
        // Data/Missions/BonusMissions/Foo.
        if (!aMissionToLoad.Contains("/"))
        {
            mission = aBonusMission ? "BonusMissions/" + aMissionToLoad : "CustomMissions/" + aMissionToLoad;
        }
        var memStream = new MemoryStream((Resources.Load<TextAsset>("Data/Missions/" + mission)).bytes);
		BinaryFormatter binForm = new BinaryFormatter();
        return (MissionData)binForm.Deserialize(memStream);
    }
}
