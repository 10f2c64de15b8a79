/*
 * Plays jobs 13 to 24 through the panels and checks their effects on the saved user, settings and
 * vertex-colour files, on the live scene and on the game's log. Each test starts from a fresh boot
 * on its own save folder, and some restart with Boot to read back what was saved. Expected texts
 * are built from XLocalization rather than written out, so they follow the language file. MaxLives
 * reads a vehicle's value from its prefab, to compare with the player that gets spawned.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

// Jobs 13-24: levels, player select, new player, settings, about/achievements, links/ads/analytics, tutorial, save, cheats, ambient, camera, texts.
public class ProgressTests : PlayTest
{
	/// <summary>
	/// Loads Prefabs/Players/&lt;name&gt;_Prefab through Resources and reads maxLives from its
	/// PlayerScript.
	/// </summary>
	static int MaxLives(string aVehicle) => Resources.Load<GameObject>("Prefabs/Players/" + aVehicle + "_Prefab").GetComponent<PlayerScript>().maxLives;

	[Fact]
	public void Job13_StartLevelFromItsFileThenACompletedLevelLeadsToANewGeneratedOne()
	{
		// The start level, read from its file with false as the second argument, must match the
		// level the game booted into.
		LevelData file = Level.Load(Campaign.campaignData.customStartLevel, false);
		Assert.Equal(1, Level.currentLevel.number);
		Assert.Equal(file.name, Level.currentLevel.name);
		Assert.Equal(file.missionsData.Count, Level.currentLevel.missionsData.Count);
		Play();
		// Completes every mission of the level with key K, continuing through results and mission
		// select each time.
		for (int i = 0; i < file.missionsData.Count; i++)
			Do("key K", "wait 1", "click ResultsContinueButton", "wait 1", "click MissionSelectContinueButton", "wait 10");
		LevelData level = Level.currentLevel;
		Assert.Equal(2, level.number);
		Assert.Equal(2, User.progress.levels.Count);
		// Gathers all name parts: four localized lists, each in three numbered variants, split at
		// ", ". A generated name is either a single part or three parts separated by spaces.
		string[] parts = new[] { "NamePrefixes", "NameBases", "NameSuffixes", "NameUniques" }.SelectMany(k => Enumerable.Range(1, 3).SelectMany(n => XLocalization.Get(k + n).Split(", "))).ToArray();
		Assert.True(parts.Contains(level.name) || level.name.Split(' ').Length == 3 && level.name.Split(' ').All(parts.Contains), level.name);
		// The mission count lies within the campaign's bounds, and the first mission is a bonus
		// one.
		Assert.InRange(level.missionsData.Count, Campaign.campaignData.minAmountOfMissions, Campaign.campaignData.maxAmountOfMissions);
		Assert.Equal(Mission.Types.Bonus, level.missionsData[0].type);
		Assert.Contains("Text=\"" + XLocalization.Get("LevelText") + " 2: " + level.name + "\"", Do("show"));
	}

	[Fact]
	public void Job14_PlayerSelectBuysAVehicleWithCreditsOrTellsItCostsTooMuchThenPlaysIt()
	{
		User.details.credits = 250;
		// The truck costs 300, more than the 250 held, so only the cannot-buy button shows.
		Do("wait 9", "click MenuPlayerSelectButton", "wait 1", "click PlayerNextButton", "wait 1");
		string shown = Do("show");
		Assert.Contains("PlayerHeaderText=\"" + XLocalization.Get("TruckHeaderText") + "\"", shown);
		Assert.Contains("Text=\"300\"", shown);
		Assert.Contains("PlayerSelectCannotBuyButton", shown);
		Assert.DoesNotContain("PlayerSelectBuyButton", shown);
		// Two steps back from the truck pass the jeep and reach the humvee, priced 200; buying it
		// leaves 50.
		Do("click PlayerPreviousButton", "wait 1", "click PlayerPreviousButton", "wait 1");
		Assert.Contains("Text=\"" + XLocalization.Get("BuyButtonText") + " 200\"", Do("show"));
		Do("click PlayerSelectBuyButton", "wait 1");
		Assert.Equal(50, User.details.credits);
		Assert.Contains("Humvee", User.progress.playersOwned);
		Assert.Contains("Amount=\"2 / 3\"", Do("show"));
		// Play from player select starts the mission with exactly one player, built from the
		// humvee prefab.
		Do("click PlayerSelectPlayButton", "wait 5");
		Assert.Equal("Humvee_Prefab", User.details.player);
		Assert.Equal("GamePanel", InterfaceScript.instance.currentPanel);
		Assert.True(Mission.active);
		Assert.Equal(MaxLives("Humvee"), Players.currentPlayer.maxLives);
		Assert.Single(Players.allPlayers);
	}

	[Fact]
	public void Job15_NewPlayerCrateDropsAndAVehicleIsGotForCreditsAndPlayed()
	{
		User.details.credits = 150;
		Play();
		// After failing with key L, Get Player opens the new-player panel. Its Get button is
		// absent for the first second and shows the 100 price 6 s later.
		Do("key L", "wait 2", "click GetPlayerButton", "wait 1");
		Assert.DoesNotContain("NewPlayerGetButton", Do("show"));
		Do("wait 6");
		Assert.Contains("Text=\"" + XLocalization.Get("GetButtonText") + " 100\"", Do("show"));
		int credits = User.details.credits;
		Do("click NewPlayerGetButton", "wait 1");
		// The vehicle got is the last owned one; here it is not the jeep, and it costs 100.
		string vehicle = User.progress.playersOwned.Last();
		Assert.NotEqual("Jeep", vehicle);
		Assert.Equal(credits - 100, User.details.credits);
		Assert.Contains("HeaderText=\"" + XLocalization.Get(vehicle + "HeaderText") + "\"", Do("show"));
		Do("click NewPlayerPlayButton", "wait 5");
		Assert.Equal(vehicle + "_Prefab", User.details.player);
		Assert.Equal("GamePanel", InterfaceScript.instance.currentPanel);
		Assert.True(Mission.active);
		Assert.Equal(MaxLives(vehicle), Players.currentPlayer.maxLives);
	}

	[Fact]
	public void Job16_SettingsMuteQualityFullscreenHelpLeaderboardsAndBack()
	{
		// Leaderboards from the menu logs a leaderboard call.
		string log = Log(() => Do("wait 9", "click LeaderboardsButton"));
		Assert.Contains("[ThirdPartyApi] ShowLeaderboards:", log);
		// Each toggle button is swapped for its opposite once clicked, and sound stops. The
		// settings file holds the new values at once, with audio at index 1 and graphics at index
		// 2 of the saved array.
		Do("click MenuSettingsButton", "wait 0.5", "click AudioToggleOffButton", "click QualityToggleOffButton", "click FullscreenToggleOnButton", "wait 0.2");
		string shown = Do("show");
		Assert.Contains("AudioToggleOnButton", shown);
		Assert.Contains("QualityToggleOnButton", shown);
		Assert.Contains("FullscreenToggleOffButton", shown);
		Assert.True(Screen.fullScreen);
		Assert.DoesNotContain(Audio.parentObject.GetComponents<AudioSource>(), a => a.isPlaying);
		object[] saved = Utils.Load<object[]>(Path.Combine(dataPath, "Settings.dat"));
		Assert.True(((AudioData)saved[1]).mute);
		Assert.Equal(GraphicsData.Qualities.Low, ((GraphicsData)saved[2]).quality);
		Do("click SettingsBackButton");
		Assert.Equal("MenuPanel", InterfaceScript.instance.currentPanel);
		// Help opens 2.5 s after returning to the menu, and its Back button returns there.
		Do("wait 2.5", "click HelpButton");
		Assert.Equal("HelpPanel", InterfaceScript.instance.currentPanel);
		Do("click HelpBackButton");
		Assert.Equal("MenuPanel", InterfaceScript.instance.currentPanel);
	}

	[Fact]
	public void Job17_AboutAndAchievementsOpenAndCloseAndAnUnlockNotifies()
	{
		Do("wait 9", "click MenuAboutButton");
		Assert.StartsWith("panel AboutPanel:", Do("show"));
		Do("click AboutBackButton", "wait 2.5", "click MenuAchievementsButton");
		Assert.StartsWith("panel AchievementsPanel:", Do("show"));
		// Escape closes the achievements panel too.
		Do("key Escape", "wait 2.5");
		Assert.StartsWith("panel MenuPanel:", Do("show"));
		// The first kill with key K unlocks FirstBlood, whose notification names it and is gone
		// within 4 s.
		Do("click MenuPlayButton", "wait 6", "key K", "wait 0.5");
		string header = (XLocalization.Get("AchievementUnlockedText") + ": " + XLocalization.Get("AchievementFirstBloodHeaderText")).ToUpper();
		Assert.Contains("panel NotificationPanel: Header=\"" + header + "\" Description=\"" + XLocalization.Get("AchievementFirstBloodDescriptionText") + "\"", Do("show"));
		Do("wait 4");
		Assert.DoesNotContain("NotificationPanel", Do("show"));
	}

	[Fact]
	public void Job18_LinksOpenAdsAnswerNotAvailableAndAnalyticsAreCalled()
	{
		// The splash, branding and more-games buttons each open their own URL, and the menu logs
		// an ads line.
		string log = Log(() => Do("wait 3.5", "click SplashButton", "wait 5.5", "click BrandingButton", "click MenuMoreGamesButton"));
		Assert.Contains("OpenURL: " + Branding.splashURL, log);
		Assert.Contains("OpenURL: " + Branding.defaultURL, log);
		Assert.Contains("OpenURL: " + Branding.moreGamesURL, log);
		Assert.Contains("[BELBERIAAds]", log);
		// Failing the mission logs the ManDown achievement. A video answers that none is available
		// and adds no credits, and Submit Score logs a leaderboard call.
		log = Log(() => Do("click MenuPlayButton", "wait 6", "key L", "wait 2"));
		int credits = User.details.credits;
		log += Log(() => Do("click WatchVideoButton", "click SubmitScoreButton", "wait 1"));
		Assert.Contains("[BELBERIAAnalytics] AchievementGained(). Achievement was ManDown", log);
		Assert.Contains("[BELBERIAAds] Please check", log);
		Assert.Contains("[ThirdPartyApi] ShowLeaderboards: level=0 levelName=Best Score score=", log);
		Assert.Equal(credits, User.details.credits);
	}

	[Fact]
	public void Job19_TutorialRunsOnLevel1Mission1()
	{
		Play();
		// The tutorial shows its header at 1 s with no pause button, then movement at 3.5 s and
		// firing at 11 s.
		Do("wait 1");
		string shown = Do("show");
		Assert.Matches(@"images: .*\bHeader\b", shown);
		Assert.DoesNotContain("GamePauseButton", shown);
		Do("wait 2.5");
		Assert.Matches(@"images: .*\bMovement\b", Do("show"));
		Do("wait 7.5");
		Assert.Matches(@"images: .*\bFire\b", Do("show"));
	}

	[Fact]
	public void Job20_CreditsProgressVehiclesAchievementsAndSettingsSurviveARestart()
	{
		// Mutes audio and lowers quality, then gets 300 credits with three C presses. It buys the
		// humvee for 200, plays it and completes mission 1 with K.
		Do("wait 9", "click MenuSettingsButton", "wait 0.5", "click AudioToggleOffButton", "click QualityToggleOffButton", "click SettingsBackButton", "wait 2.5");
		Do("key C", "key C", "key C", "click MenuPlayerSelectButton", "wait 1", "click PlayerPreviousButton", "wait 1", "click PlayerSelectBuyButton", "wait 1", "click PlayerSelectPlayButton", "wait 5", "key K", "wait 1");
		int credits = User.details.credits;
		Assert.Equal(Mission.States.Complete, Level.currentLevel.missionsData[0].state);
		// After a reboot on the same folder all of it is back, including both achievements and the
		// menu's audio toggle showing the muted state.
		Boot();
		Assert.Equal(credits, User.details.credits);
		Assert.Equal("Humvee_Prefab", User.details.player);
		Assert.Equal(MaxLives("Humvee"), Players.currentPlayer.maxLives);
		Assert.Equal(new[] { "Jeep", "Humvee" }, User.progress.playersOwned);
		Assert.Equal(Mission.States.Complete, Level.currentLevel.missionsData[0].state);
		Assert.Equal(1, User.progress.achievements["FirstBlood"]);
		Assert.Equal(1, User.progress.achievements["PackRat"]);
		Assert.True(Settings.audio.mute);
		Assert.Equal(GraphicsData.Qualities.Low, Settings.graphics.quality);
		Do("wait 9");
		Assert.Contains("AudioToggleOnButton", Do("show"));
	}

	[Fact]
	public void Job21_CheatAndDebugKeys()
	{
		Do("wait 9");
		// C adds 100 credits. Among the number keys, one unlocks the first achievement, and the
		// analytics log a game over and three further lines.
		string log = Log(() => Do("key C", "key Alpha1", "key Alpha0", "key Alpha9", "key Alpha8"));
		Assert.Equal(100, User.details.credits);
		Assert.Contains("Header=\"" + (XLocalization.Get("AchievementUnlockedText") + ": " + XLocalization.Get("Achievement1HeaderText")).ToUpper() + "\"", Do("show"));
		Assert.Contains("[BELBERIAAnalytics] GameOver().", log);
		Assert.Equal(3, Regex.Matches(log, @"\[BELBERIAAnalytics\] Please check").Count);
		Do("key I");
		Assert.False(InterfaceScript.instance.GetComponent<Canvas>().enabled);
		Do("key I", "key O", "key U");
		Assert.True(InterfaceScript.instance.GetComponent<Canvas>().enabled);
		Assert.False(Cursor.visible);
		Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
		Assert.True(Audio.music["Menu"].isPlaying);
		// N stops the menu music, and M mutes all audio.
		Do("key N");
		Assert.False(Audio.music["Menu"].isPlaying);
		Do("key M");
		Assert.True(Audio.allMuted);
		// G on mission select creates and shows level 2. There, K completes one mission and L
		// fails the next.
		Do("click MenuMissionSelectButton", "wait 1", "key G", "wait 0.5");
		Assert.Equal(2, Level.currentLevel.number);
		Assert.Contains("Text=\"" + XLocalization.Get("LevelText") + " 2: ", Do("show"));
		Do("click MissionSelectContinueButton", "wait 10", "key K", "wait 1");
		Assert.Equal("ResultsPanel", InterfaceScript.instance.currentPanel);
		Assert.Equal(Mission.States.Complete, Mission.currentMissionData.state);
		Do("click ResultsContinueButton", "wait 1", "click MissionSelectContinueButton", "wait 10", "key L", "wait 2");
		Assert.Equal("GameOverPanel", InterfaceScript.instance.currentPanel);
		Assert.Equal(Mission.States.Failed, Mission.currentMissionData.state);
	}

	[Fact]
	public void Job22_AmbientColoursTheMissionsVertexColourMeshesBakesAndSavesThem()
	{
		VertexColorDataScript[] meshes = UnityEngine.Object.FindObjectsOfType<VertexColorDataScript>();
		Assert.NotEmpty(meshes);
		// Setting the mission's ambient gives each vertex-coloured mesh one colour per vertex.
		Ambient.Set(Mission.currentMissionData.ambient);
		Assert.All(meshes, m => Assert.Equal(m.mesh.vertexCount, m.mesh.colors.Length));
		try
		{
			// Rebuilds the mission with baking on; the static flag is reset in finally so no other
			// test bakes.
			VertexBake.bake = true;
			Mission.Reset();
			Mission.Build();
			Do("wait 0.5");
		}
		finally { VertexBake.bake = false; }
		meshes = UnityEngine.Object.FindObjectsOfType<VertexColorDataScript>();
		// Baked meshes use the vertex-colour material variants, and the rock and the ground each
		// get both light and dark values.
		Assert.All(meshes, m => Assert.EndsWith("_VC", m.GetComponent<MeshRenderer>().sharedMaterial.name));
		Color[] rock = meshes.First(m => m.name == "Rock1").mesh.colors;
		Assert.Contains(rock, c => c.r > 0.9f);
		Assert.Contains(rock, c => c.r < 0.1f);
		Color[] ground = meshes.First(m => m.name == "Ground").mesh.colors;
		Assert.Contains(ground, c => c.r < 0.5f);
		Assert.Contains(ground, c => c.r > 0.5f && c.r < 0.99f);
		string file = Path.Combine(dataPath, "VertexColors.dat");
		// Saving, wiping every mesh's colours and loading again must restore each mesh exactly.
		// The meshes array keeps the order used for the comparison.
		VertexBake.SaveVertexColors(file);
		Color[][] baked = meshes.Select(m => m.mesh.colors).ToArray();
		foreach (VertexColorDataScript m in meshes) m.mesh.colors = new Color[m.mesh.vertexCount];
		VertexBake.LoadVertexColors(file);
		for (int i = 0; i < meshes.Length; i++) Assert.Equal(baked[i], meshes[i].mesh.colors);
	}

	[Fact]
	public void Job23_CameraFollowsRisesForSpecialAttacksAndShakesOnExplosions()
	{
		Play();
		Do("wait 3.5");
		CameraScript camera = Cameras.currentCameraScript;
		Vector3 player = Players.currentPlayer.transform.position, position = camera.transform.position;
		Assert.Equal(SpecialAttacks.Types.ArtilleryStrike, Players.currentPlayer.specialAttack);
		// After 3.5 s the camera sits at its offset behind and above the player, within 3 units in
		// z and 1 in y. It is level with the player in x to one decimal place.
		Assert.InRange(position.z - player.z, camera.offset.z - 3, camera.offset.z + 3);
		Assert.InRange(position.y, player.y + camera.offset.y - 1, player.y + camera.offset.y + 1);
		Assert.Equal(player.x, position.x, 1);
		// Starting the artillery strike lifts the camera more than 15 units, without shake.
		Do("key X", "wait 0.7");
		Assert.True(camera.transform.position.y > position.y + 15, camera.transform.position.ToString());
		Assert.Equal(0, camera.shake);
		// Clicking a target at 640,300 fires the strike. 6 s later the explosions have shaken the
		// camera, and it is back within 2 units of its height.
		Do("mouse 640 300", "wait 0.1", "mousedown", "mouseup", "wait 6");
		Assert.True(camera.shake > 0);
		Assert.InRange(camera.transform.position.y, position.y - 2, position.y + 2);
	}

	[Fact]
	public void Job24_EveryShownLabelComesFromTheLanguageFile()
	{
		// Collects dumps from the menu, player select, the get-ready and HUD stages, results and
		// mission select into one string.
		string shown = Do("wait 9", "show", "click MenuPlayerSelectButton", "wait 1", "show", "click PlayerNextButton", "wait 1", "show", "click PlayerPreviousButton", "wait 1", "click PlayerSelectPlayButton",
			"wait 2", "show", "wait 3.5", "show", "wait 2", "show", "wait 0.5", "show", "key K", "wait 1", "show", "click ResultsContinueButton", "wait 1", "show", "click MissionSelectContinueButton", "wait 1.5", "show");
		Assert.Contains("Version=\"" + XLocalization.Get("VersionText") + ": " + Game.details.version + "\"", shown);
		Assert.Contains("PlayerHeaderText=\"" + XLocalization.Get("JeepHeaderText") + "\"", shown);
		Assert.Contains("Text=\"" + XLocalization.Get("LevelText") + " 1: " + Level.currentLevel.name + "\"", shown);
		Assert.Contains("Label=\"" + XLocalization.Get("LoadingText"), shown);
		Assert.Contains("SpecialAttackActivateText=\"" + XLocalization.Get("SpecialAttackActivateText") + "\"", shown);
		Assert.Contains("DescriptionText=\"" + XLocalization.Get("PickUpShieldDescriptionText") + "\"", shown);
		// An untranslated key comes back as itself, a capitalised word ending in Text, so no shown
		// value may look like one.
		foreach (Match label in Regex.Matches(shown, "\\w+=\"([^\"]*)\""))
			Assert.DoesNotMatch(@"\b[A-Z][a-z]+\w*Text\b", label.Groups[1].Value);
	}
}
