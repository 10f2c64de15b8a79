/*
 * Serializable level record kept in user progress; when isCustom is set, Level.Load rebuilds
 * missionsData from the mission names.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

[Serializable]
public class LevelData
{
    [HideInInspector]public string fileName = string.Empty;
    [ReadOnly]public int number = 0;
    [ReadOnly]public string name = "NewLevel";
    [ReadOnly]public int lastSelectedMission = 0;
    [ReadOnly]public bool isCustom = false;
    [HideInInspector]public List<String> missions = new List<String>();
    [ReadOnly]public List<MissionData> missionsData = new List<MissionData>();
}
