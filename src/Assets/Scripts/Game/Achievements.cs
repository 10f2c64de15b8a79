using UnityEngine;
using System.Collections.Generic;

// Progress toward each achievement's goal, kept in User.progress.achievements (saved with the user)
public static class Achievements
{
	public static Dictionary<string, int> goals = new Dictionary<string, int>()
	{
		{"FirstBlood", 1}, {"FirstBloodPartII", 2}, {"RamboIII", 3}, {"BloodyMess", 10}, // missions completed
		{"ManDown", 1}, // missions failed
		{"LevelUp", 1}, {"MakingProgress", 5}, {"StillGoing", 10}, {"MeaningOfLife", 42}, // new levels reached
		{"Killer", 1}, {"SerialKiller", 10}, {"MassMurderer", 100}, // enemies destroyed
		{"PackRat", 1}, {"Collector", 3}, {"Hoarder", 5}, // vehicles bought
		{"MoneyMan", 1000}, // credits held
		{"Incoming", 1}, // special attacks called in
		{"DestroyerOfWorlds", 10}, // buildings destroyed
		{"RoadRage", 10}, // civilians run over
		{"HitNRun", 10} // soldiers run over
	};

	// one more toward each named achievement
	public static void UpdateAchievement(params string[] aNames)
	{
		int progress;
		foreach (string name in aNames)
		{
			// A name not yet stored leaves progress at 0, so its first update records 1.
			User.progress.achievements.TryGetValue(name, out progress);
			SetAchievement(name, progress + 1);
		}
	}

	// progress only grows, so a goal is reached (and unlocked) once
	public static void SetAchievement(string aName, int aValue)
	{
		int progress;
		User.progress.achievements.TryGetValue(aName, out progress);
		// Equal or lower values return early, so progress never drops and a repeated value never
		// notifies twice.
		if (aValue <= progress)
			return;
		User.progress.achievements[aName] = aValue;
		// Unlocks only on the call that crosses the goal; a name missing from goals throws here,
		// after the value is already stored.
		if (progress < goals[aName] && aValue >= goals[aName])
		{
			Debug.Log("[Achievements] Unlocked: " + aName);
			InterfaceScript.instance.DisplayNotification("AchievementUnlocked", aName);
			BELBERIAAnalytics.AchievementGained(aName);
		}
	}
}
