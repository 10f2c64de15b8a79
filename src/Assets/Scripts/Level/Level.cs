using UnityEngine;
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Runtime.Serialization.Formatters.Binary;

#if(UNITY_EDITOR)
using UnityEditor;
#endif

public static class Level
{
    public static LevelData currentLevel;
    public static GameObject parentObject;

    public static void Initialize()
    {
        int count = User.progress.levels.Count;
        
        if(count > 0 && User.progress.levels[count-1] != null)
        {
            currentLevel = User.progress.levels[count-1];
        }
        else
        {
            currentLevel = Generate();
        }
        
        count = User.progress.levels.Count;
        
        if(count < Campaign.campaignData.preBuildLevels)
        {
            int amountToBuild = Campaign.campaignData.preBuildLevels - count;
            for(int i = 0; i < amountToBuild; i++)
            {
                Generate();
            }
        }
        
        parentObject = GameObject.Find("_Level");
        if(parentObject == null)
        {
            parentObject = new GameObject("_Level");
            parentObject.AddComponent<LevelScript>();
        }

        Debug.Log("[Level] Available...");
    }

    #region Select
    public static LevelData Next()
    {
        return Next(false);
    }

    public static LevelData Next(bool aNew)
    {
        int count = User.progress.levels.Count;
        
        //Last level so create a new one if aNew is true;
        if(User.progress.lastSelectedLevel == count)
        {
            if(aNew)
            {
                Mission.forceBonus = true;
                
                Generate();
                
                User.progress.lastSelectedLevel = User.progress.levels.Count;
                
                Achievements.UpdateAchievement(new string[]{"LevelUp", "MakingProgress", "StillGoing", "MeaningOfLife"});

                User.Save();
            }
            else
            {
                currentLevel = User.progress.levels[count-1];
            }
        }
        else
        {
            User.progress.lastSelectedLevel = Mathf.Min(count, User.progress.lastSelectedLevel+1);
            currentLevel = User.progress.levels[User.progress.lastSelectedLevel-1];
        }
        
        return currentLevel;
    }

    public static LevelData Previous()
    {
        if(User.progress.lastSelectedLevel == 1)
        {
            currentLevel = User.progress.levels[0];
        }
        else
        {
            User.progress.lastSelectedLevel = Mathf.Max(1, User.progress.lastSelectedLevel-1);
            currentLevel = User.progress.levels[User.progress.lastSelectedLevel-1];
        }
        
        return currentLevel;
    }
    #endregion

    #region Create
    
    public static LevelData Generate()
    {
        LevelData ld = new LevelData();
        
        LevelData previousLd;
        
        int levelCount = User.progress.levels.Count;
        
        if(levelCount == 0) { previousLd = new LevelData(); }
        else { previousLd = User.progress.levels[levelCount-1]; }
        
        //Check if should load a bonus level
        if
        (
            Campaign.dataList.bonusLevels.Count > 0 &&
            Utils.RandomPercentage() < Campaign.campaignData.chanceForBonusLevel
         )
        {
            ld = Load(Campaign.dataList.bonusLevels[UnityEngine.Random.Range(0, Campaign.dataList.bonusLevels.Count)], true);
        }
        //Check if should load a custom level
        else if
        (
            Campaign.dataList.customLevels.Count > 0 &&
            Utils.RandomPercentage() < Campaign.campaignData.chanceForCustomLevel
        )
        {
            ld = Load(Campaign.dataList.customLevels[UnityEngine.Random.Range(0, Campaign.dataList.customLevels.Count)], false);
        }
        //If this is the first level and the custom start level is enabled, load it.
        else if
        (
            levelCount == 0 &&
            Campaign.campaignData.useCustomStartLevel
            
        )
        {
            ld = Load(Campaign.campaignData.customStartLevel, false);
        }
        else
        {
            ld.name = GenerateLevelName();
            ld.missionsData = Mission.AddMissions(Mission.Worlds.Desert, UnityEngine.Random.Range(Campaign.campaignData.minAmountOfMissions, Campaign.campaignData.maxAmountOfMissions+1));
        }

        ld.number = previousLd.number+1;
        ld.lastSelectedMission = 0;
        
        User.progress.levels.Add(ld);
        currentLevel = ld;
        
        return ld;
    }
    
    
    public static string GenerateLevelName()
    {
        if(Application.isEditor && !XLocalization.localizationLoaded)
        {
            XLocalization.language = Settings.gameSpecifics.language;
        }
    
        string levelName = string.Empty;
        
        List<string> uniques = new List<string>();
        List<string> prefixes = new List<string>();
        List<string> bases = new List<string>();
        List<string> suffixes = new List<string>();
        
        bool createUnique = UnityEngine.Random.Range(0, 2) == 0 ? true : false;
        
        if(createUnique)
        {
            prefixes = StringToList(XLocalization.Get("NamePrefixes"+UnityEngine.Random.Range(1,4).ToString()));
            bases = StringToList(XLocalization.Get("NameBases"+UnityEngine.Random.Range(1,4).ToString()));
            suffixes = StringToList(XLocalization.Get("NameSuffixes"+UnityEngine.Random.Range(1,4).ToString()));

            levelName += prefixes[UnityEngine.Random.Range(0, prefixes.Count)];
            levelName += " ";
            levelName += bases[UnityEngine.Random.Range(0, bases.Count)];
            levelName += " ";
            levelName += suffixes[UnityEngine.Random.Range(0, suffixes.Count)];
        }
        else
        {
            uniques = StringToList(XLocalization.Get("NameUniques"+UnityEngine.Random.Range(1,4).ToString()));
            levelName = uniques[UnityEngine.Random.Range(0, uniques.Count)];
        }

        return levelName;
    }
    
    static List<string> StringToList(string aString)
    {
    	List<string> returnList = new List<string>();
    	
    	string[] seperator = new string[]{", "};
    	string[] split = aString.Split(seperator, StringSplitOptions.None);
    	
    	foreach(string s in split)
    	{
    		returnList.Add(s);
    	}
    	
    	return returnList;
    }
    #endregion

    #region Save
    public static void Save()
    {
    }
    #endregion

    #region Load
    public static LevelData Load(string aLevelToLoad, bool aBonusLevel)
    {
        string folder = aBonusLevel == true ? "BonusLevels/" + aLevelToLoad : "CustomLevels/" + aLevelToLoad;

        TextAsset ta = Resources.Load("Data/Levels/" + folder) as TextAsset;
        
        MemoryStream memoryStream = new MemoryStream(ta.bytes);

        BinaryFormatter bf = new BinaryFormatter();
        LevelData _ld = (LevelData)bf.Deserialize(memoryStream);
        
        if(_ld.isCustom == true)
        {
            _ld.missionsData = new List<MissionData>();
            
            foreach(string s in _ld.missions)
            {
                _ld.missionsData.Add(Mission.Load(s, false));
            }
        }

        return _ld;
    }
    #endregion
}
