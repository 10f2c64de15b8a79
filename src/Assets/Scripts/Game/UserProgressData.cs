/*
 * Progress saved in User.dat; achievements maps each name to its count toward Achievements.goals,
 * missing names counting as zero.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class UserProgressData
{
	public int score = 0;
	public int lives = 0;
	public bool resetLives = true;
	public int lastSelectedLevel = 1;
	public List<LevelData> levels = new List<LevelData>();
	public List<string> playersOwned = new List<string>() { "Jeep" };
	public Dictionary<string, int> achievements = new Dictionary<string, int>();
}
