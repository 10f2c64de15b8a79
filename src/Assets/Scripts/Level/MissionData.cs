/*
 * Serializable record of one mission's setup and the player's results; LevelData keeps a list of
 * these, filled through Mission.Load when a custom level is loaded.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

[Serializable]
public class MissionData
{
    [HideInInspector]public string fileName = string.Empty;
    
	[ReadOnly]public Mission.Worlds world;
    public string name = "Mission";
    [ReadOnly]public Mission.Types type;
    public int number = 1;
    public Mission.States state;

    public int bestScore = 0;
    public int scoreToBeat = 100;
    public bool scoreBeaten = false;
    
    public float bestTime = 0.0f;
    public float timeToBeat = 120.0f;
    public bool timeBeaten = false;
    
    public bool foundHiddenPackage = false;
    
    public string ambient = "DefaultAmbient";
    
    public List<string> blocks = new List<string>(); 
}
