/*
 * Checks the rules under the progress screens by calling Level, Mission, Achievements, User,
 * Settings, XLocalization and InterfaceScript directly on a freshly booted game. Typed commands
 * are used only where frames must pass or a panel must be reached. Each test starts on an empty
 * save folder, so defaults such as no User.dat, 0 credits and the jeep hold at first. Static
 * switches a test changes are put back in finally blocks, since they outlive the test.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// The rules the progress jobs rest on: level and mission navigation, vehicle costs, achievements, saves, texts, tutorial, links.
public class ProgressRulesTests : PlayTest
{
	[Fact]
	public void LevelNextAndPreviousStayInBoundsAndMakeANewLevelOnlyWhenAsked()
	{
		// At level 1, Previous stays put and Next(false) does not add a level.
		LevelData first = Level.currentLevel;
		Assert.Same(first, Level.Previous());
		Assert.Equal(1, User.progress.lastSelectedLevel);
		Assert.Same(first, Level.Next(false));
		Assert.Single(User.progress.levels);
		// Next(true) appends level 2 (a bonus mission, then random ones) and selects it. It also
		// counts a LevelUp achievement and writes User.dat.
		LevelData second = Level.Next(true);
		Assert.Equal(new[] { first, second }, User.progress.levels);
		Assert.Same(second, Level.currentLevel);
		Assert.Equal(2, second.number);
		Assert.Equal(2, User.progress.lastSelectedLevel);
		Assert.Equal(Mission.Types.Bonus, second.missionsData[0].type);
		Assert.All(second.missionsData.Skip(1), m => Assert.Equal(Mission.Types.Random, m.type));
		Assert.Equal(1, User.progress.achievements["LevelUp"]);
		Assert.True(File.Exists(Path.Combine(dataPath, "User.dat")));
		Assert.Same(first, Level.Previous());
		Assert.Equal(1, User.progress.lastSelectedLevel);
		// With no argument, Next stops at the last existing level instead of creating one.
		Assert.Same(second, Level.Next());
		Assert.Same(second, Level.Next());
		Assert.Equal(2, User.progress.levels.Count);
	}

	[Fact]
	public void MissionNextPreviousWalkTheMissionsAcrossLevelsAndRetryRebuildsOnlyWhenNeeded()
	{
		LevelData first = Level.currentLevel;
		// Previous on mission 0 of level 1 stays there.
		Mission.Previous();
		Assert.Same(first, Level.currentLevel);
		Assert.Equal(0, first.lastSelectedMission);
		Mission.Next();
		Assert.Equal(1, first.lastSelectedMission);
		Mission.Previous();
		Assert.Equal(0, first.lastSelectedMission);
		PlayerScript player = Players.currentPlayer;
		// Retry of a mission that has not failed keeps the same player object, while Next(true)
		// builds a new one for mission 1.
		Mission.Retry();
		Do("wait 0.1");
		Assert.Same(player, Players.currentPlayer);
		Mission.Next(true);
		Do("wait 0.1");
		Assert.Same(first.missionsData[1], Mission.currentMissionData);
		Assert.True(player == null);
		player = Players.currentPlayer;
		// After Failed, Retry rebuilds the same mission with a new player.
		Mission.Failed();
		Mission.Retry();
		Do("wait 0.1");
		Assert.Same(first.missionsData[1], Mission.currentMissionData);
		Assert.True(player == null);
		Assert.NotNull(Players.currentPlayer);
		// Next from the last mission crosses into a new level 2 at mission 0, and Previous from
		// there returns to the last mission of level 1.
		first.lastSelectedMission = first.missionsData.Count - 1;
		Mission.Next();
		LevelData second = Level.currentLevel;
		Assert.NotSame(first, second);
		Assert.Equal(2, second.number);
		Assert.Equal(0, second.lastSelectedMission);
		Mission.Previous();
		Assert.Same(first, Level.currentLevel);
		Assert.Equal(first.missionsData.Count - 1, first.lastSelectedMission);
	}

	[Fact]
	public void PlayerSelectSellsOnlyWhatCreditsCoverAndKeepsOwnedVehiclesPlayable()
	{
		// With the truck set as player, opening player select counts it as owned beside the jeep.
		User.details.player = "Truck_Prefab";
		User.details.credits = 199;
		Do("wait 8", "click MenuPlayerSelectButton", "wait 1");
		Assert.Equal(new[] { "Jeep", "Truck" }, User.progress.playersOwned);
		string shown = Do("show");
		Assert.Contains("PlayerHeaderText=\"" + XLocalization.Get("TruckHeaderText") + "\"", shown);
		Assert.Contains("PlayerSelectPlayButton", shown);
		Assert.Contains("Amount=\"2 / 3\"", shown);
		// Two steps back from the truck reach the humvee, priced 200, which 199 credits cannot
		// buy.
		Do("click PlayerPreviousButton", "wait 1");
		Assert.Contains("PlayerSelectPlayButton", Do("show"));
		Do("click PlayerPreviousButton", "wait 1");
		shown = Do("show");
		Assert.Contains("PlayerHeaderText=\"" + XLocalization.Get("HumveeHeaderText") + "\"", shown);
		Assert.Contains("PlayerSelectCannotBuyButton", shown);
		Assert.Contains("Text=\"200\"", shown);
		Assert.DoesNotContain("PlayerSelectPlayButton", shown);
		User.details.credits = 200;
		// Moving away and back refreshes the panel after the credits change, and buying spends all
		// 200.
		Do("click PlayerNextButton", "wait 1", "click PlayerPreviousButton", "wait 1", "click PlayerSelectBuyButton", "wait 1");
		Assert.Equal(0, User.details.credits);
		Assert.Equal(new[] { "Jeep", "Truck", "Humvee" }, User.progress.playersOwned);
		shown = Do("show");
		Assert.Contains("PlayerSelectPlayButton", shown);
		Assert.Contains("Amount=\"3 / 3\"", shown);
	}

	[Fact]
	public void AnAchievementUnlocksOnceWhenItsGoalIsReached()
	{
		Do("wait 8");
		GameObject notification = InterfaceScript.instance.Get("NotificationPanel");
		string log = Log(() =>
		{
			// MoneyMan unlocks at 1000, not 999, and its notification hides within 4 s.
			Achievements.SetAchievement("MoneyMan", 999);
			Assert.False(notification.activeSelf);
			Achievements.SetAchievement("MoneyMan", 1000);
			Assert.True(notification.activeSelf);
			Do("wait 4");
			Assert.False(notification.activeSelf);
			// Later values do not notify again, and a lower value does not replace the stored
			// 2000.
			Achievements.SetAchievement("MoneyMan", 2000);
			Achievements.SetAchievement("MoneyMan", 500);
			Assert.Equal(2000, User.progress.achievements["MoneyMan"]);
			// Collector unlocks on the third update; the log holds one gain line per achievement.
			Achievements.UpdateAchievement("Collector");
			Achievements.UpdateAchievement("Collector");
			Assert.False(notification.activeSelf);
			Achievements.UpdateAchievement("Collector");
			Assert.Contains("Header=\"" + (XLocalization.Get("AchievementUnlockedText") + ": " + XLocalization.Get("AchievementCollectorHeaderText")).ToUpper() + "\"", Do("show"));
		});
		Assert.Single(Regex.Matches(log, "AchievementGained\\(\\). Achievement was MoneyMan"));
		Assert.Single(Regex.Matches(log, "AchievementGained\\(\\). Achievement was Collector"));
	}

	[Fact]
	public void UserAndSettingsRoundTripThroughTheirFilesAndARestart()
	{
		// A fresh folder has no user file and holds the defaults.
		Assert.False(File.Exists(Path.Combine(dataPath, "User.dat")));
		Assert.Equal(0, User.details.credits);
		Assert.Equal("Jeep_Prefab", User.details.player);
		Assert.Equal(new[] { "Jeep" }, User.progress.playersOwned);
		Level.Next(true);
		User.details.credits = 1234;
		User.details.name = "Tester";
		User.progress.playersOwned.Add("Truck");
		User.progress.achievements["Killer"] = 7;
		User.progress.levels[0].missionsData[1].state = Mission.States.Failed;
		// The changes are saved, then one value is changed without saving, so the reload can be
		// seen to come from the files.
		User.Save();
		Settings.graphics.quality = GraphicsData.Qualities.Low;
		Settings.audio.musicVolume = 0.5f;
		Settings.gameSpecifics.tutorials = false;
		Settings.Save();
		User.details.credits = 1;
		Boot();
		Assert.Equal(1234, User.details.credits);
		Assert.Equal("Tester", User.details.name);
		Assert.Equal(new[] { "Jeep", "Truck" }, User.progress.playersOwned);
		Assert.Equal(7, User.progress.achievements["Killer"]);
		Assert.Equal(2, User.progress.levels.Count);
		Assert.Same(User.progress.levels[1], Level.currentLevel);
		Assert.Equal(Mission.States.Failed, User.progress.levels[0].missionsData[1].state);
		Assert.Equal(GraphicsData.Qualities.Low, Settings.graphics.quality);
		Assert.Equal(0.5f, Settings.audio.musicVolume);
		Assert.False(Settings.gameSpecifics.tutorials);
	}

	[Fact]
	public void LocalizationGivesTheFilesTextsAndFallsBackToTheKey()
	{
		// Every key=value line of the English file must come back as its text, split at the first
		// '='.
		foreach (string line in File.ReadAllLines(Path.Combine(AppContext.BaseDirectory, "Resources", "Languages", "English.txt")).Where(l => l.Contains('=')))
			Assert.Equal(line.Substring(line.IndexOf('=') + 1), XLocalization.Get(line.Substring(0, line.IndexOf('='))));
		// An unknown key, and any key in an unknown language, returns the key itself.
		Assert.Equal("NoSuchKeyText", XLocalization.Get("NoSuchKeyText"));
		try
		{
			XLocalization.language = "NoSuchLanguage";
			Assert.Equal("VersionText", XLocalization.Get("VersionText"));
		}
		finally { XLocalization.language = "English"; }
	}

	[Fact]
	public void TutorialOnlyOnLevel1Mission1WithTutorialsOn()
	{
		GamePanel gamePanel = InterfaceScript.instance.Get("GamePanel").GetComponent<GamePanel>();
		// Tutorials are off for the first mission. Mission 2 is reached by completing mission 1
		// with key K; with tutorials turned back on, it still shows no tutorial.
		Settings.gameSpecifics.tutorials = false;
		Play();
		Assert.False(gamePanel.showTutorial);
		Settings.gameSpecifics.tutorials = true;
		Do("key K", "wait 1", "click ResultsContinueButton", "wait 1", "click MissionSelectContinueButton", "wait 14");
		Assert.Equal(2, Mission.currentMissionData.number);
		Assert.True(Mission.active);
		Assert.False(gamePanel.showTutorial);
		Assert.DoesNotMatch(@"images: .*\b(Header|Movement|Fire)\b", Do("show"));
	}

	[Fact]
	public void OpenUrlSkipsEmptyAndUnclickableLinksAndLooksUpKeys()
	{
		// Of the two calls, only the key opens a link, as its localized text; the empty string
		// opens nothing.
		string log = Log(() => { InterfaceScript.instance.OpenURL(""); InterfaceScript.instance.OpenURL("VersionText"); });
		Assert.Single(Regex.Matches(log, @"\[Application\] OpenURL"));
		Assert.Contains("[Application] OpenURL: " + XLocalization.Get("VersionText") + Environment.NewLine, log);
		try
		{
			// With links not clickable, even the default URL is not opened.
			Branding.clickableLinks = false;
			log = Log(() => InterfaceScript.instance.OpenURL(Branding.defaultURL));
		}
		finally { Branding.clickableLinks = true; }
		Assert.DoesNotContain("[Application] OpenURL", log);
	}
}
