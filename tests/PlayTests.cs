/*
 * Plays the game's jobs end to end. Each test boots a fresh scene through PlayTest and sends typed
 * commands with Do (wait, key, click, mouse, touch, show). It then checks both the printed panel
 * dump and the game's static registries of players, projectiles, enemies, destructibles, soldiers
 * and civilians. MouseAt turns a world point into a mouse command through the live camera,
 * StepUntil advances frames until a condition holds, and Shots counts the player's projectiles.
 * Waits add up across calls, so each Do continues from where the previous one stopped. Several
 * tests call Boot again part way through to restart on the same save folder, once as Android to
 * drive touch input.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test per job 1-12 of JOBS.md, played through the scene with the player's commands.
public class PlayTests : PlayTest
{
	/// <summary>
	/// Counts only projectiles owned by the current player, so enemy shots and the ownerless
	/// fighter shots looked for in Job06 are left out; 0 means the player's last shot has gone.
	/// </summary>
	static int Shots => Projectiles.allProjectiles.Count(p => p.owner == Player);

	// The mouse command that points at aPoint through the game camera (field of view 60 over 1280x720).
	static string MouseAt(Vector3 aPoint)
	{
		// Works like a pinhole camera: aPoint is moved into camera space, where z is the depth in
		// front of the lens.
		Vector3 local = Cameras.currentCameraScript.transform.InverseTransformPoint(aPoint);
		// Tangent of half the 60° vertical field of view, about 0.577; multiplied by 16/9 it gives
		// the horizontal half-extent at unit depth.
		float height = Mathf.Tan(30 * Mathf.Deg2Rad);
		// Maps the normalized -1..1 screen coordinates to 1280x720 pixels. A point on the camera
		// axis has x/z = 0 and y/z = 0, giving mouse 640 360, the screen centre; y/z = 0.577 gives
		// y = 720, the top edge. Invariant formatting keeps a dot as the decimal separator
		// whatever the culture.
		return FormattableString.Invariant($"mouse {(local.x / local.z / (height * 16 / 9) + 1) * 640} {(local.y / local.z / height + 1) * 360}");
	}

	// Runs frames until aCondition holds, at most aSeconds.
	static void StepUntil(Func<bool> aCondition, float aSeconds = 10)
	{
		// The condition is checked before each frame, so no frame runs if it already holds. The
		// cap is aSeconds * 30 frames, e.g. 300 for the default 10 s. Running out does not throw,
		// so the asserts that follow report a condition that never came.
		for (int frame = 0; frame < aSeconds * 30 && !aCondition(); frame++) EngineLoop.Step();
	}

	[Fact]
	public void Job01_BootShowsPreloaderSplashThenMenuWithMusicAndVersion()
	{
		// 1 s after boot the preloader shows, and 3 s later the splash. The trailing "\nplayer"
		// pins that each panel lists that single button and nothing else before the player section
		// of the dump.
		Assert.Contains("\npanel PreloaderPanel:\n  buttons: PreloaderButton\nplayer", Do("wait 1", "show"));
		Assert.Contains("\npanel SplashPanel:\n  buttons: SplashButton\nplayer", Do("wait 3", "show"));
		// At 9 s the menu is up with its version text and both play buttons.
		string menu = Do("wait 5", "show");
		Assert.Contains("\npanel MenuPanel: Version=\"Version: 1.0\"", menu);
		Assert.Contains("buttons: MenuPlayButton MenuMissionSelectButton", menu);
		Assert.True(Audio.music["Menu"].isPlaying);
		// Return skips the menu's opening sequence: the rest of it (flash, sounds) does not play after.
		Boot();
		// Return is pressed 6.5 s after a fresh boot, and Log collects what the game prints
		// meanwhile. The absence of the flash and of the sequence-end message shows the skipped
		// steps never ran.
		string skipped = Log(() => Do("wait 6.5", "key Return", "wait 3"));
		Assert.DoesNotContain("Fade: WhiteFlash", skipped);
		Assert.DoesNotContain("[MenuPanel] Sequence ended", skipped);
		Assert.Contains("buttons: MenuPlayButton MenuMissionSelectButton", Do("show"));
	}

	[Fact]
	public void Job02_PlayRunsGetReadyThenStartsMissionWithHud()
	{
		// One second after Play the Get Ready panel names the level and mission, while
		// Mission.active stays false until the sequence ends.
		Assert.Contains("HeaderText=\"Level 1: Sandstorm Alley\" DescriptionText=\"Mission 1\"", Do("wait 8", "click MenuPlayButton", "wait 1", "show"));
		Assert.False(Mission.active);
		string hud = Do("wait 5", "show");
		// Five seconds on, the mission runs and the player has driven past z 10.
		Assert.True(Mission.active);
		Assert.True(Player.transform.position.z > 10);
		Assert.Contains("panel GamePanel: Credits=\"10©\" Score=\"100\"", hud);
		// Lives show as Heart/Empty pairs; here all three hearts are full.
		Assert.Contains(" Heart1 Empty1 Heart2 Empty2 Heart3 Empty3", hud);
		Assert.Contains("buttons: GamePauseButton SpecialAttack", hud);
		// The special-attack icon shows a second later than the rest of the HUD.
		Assert.Contains("SpecialAttackIcon(PickUpA)", Do("wait 1", "show"));
		Assert.True(Audio.music["Game"].isPlaying);
		// Reopened part way up the road, the HUD's time to beat is the distance left at top speed, to the millisecond.
		Do("key L", "wait 2", "click GameOverRetryButton", "wait 1");
		GamePanel gamePanel = InterfaceScript.instance.Get("GamePanel").GetComponent<GamePanel>();
		// Time to beat in ms is distanceToFinish / maxSpeed.z * 1000; e.g. 150 units left at 30
		// units/s gives 5000. The 0..1 range lets the HUD's integer sit up to one millisecond
		// under the exact quotient.
		Assert.InRange(gamePanel.distanceToFinish / Player.maxSpeed.z * 1000 - gamePanel.timeToBeatInt, 0, 1);
	}

	[Fact]
	public void Job03_KeysMouseAndTouchChangeLaneAndFire()
	{
		Play();
		// The only crate; its lives are checked after the first shot lands.
		DestructibleScript crate = Destructibles.allDestructibles.Single(d => d.name.StartsWith("Crate"));
		// Lanes are 4 units apart and a change takes under 0.4 s. Right ends at x 2, and from
		// there A, LeftArrow and D step to -2, -6 and back to -2.
		Do("key RightArrow", "wait 0.4");
		Assert.Equal(2f, Player.transform.position.x);
		Do("key Space", "wait 0.1");
		Assert.Equal(1, Shots);
		// Within 0.3 s the shot has hit the crate and gone, taking one of its lives.
		Do("wait 0.3");
		Assert.Equal(0, Shots);
		Assert.Equal(1, crate.lives);
		Do("key Z", "wait 0.1");
		Assert.Equal(1, Shots);
		Do("key A", "wait 0.4");
		Assert.Equal(-2f, Player.transform.position.x);
		Do("key LeftArrow", "wait 0.4");
		Assert.Equal(-6f, Player.transform.position.x);
		Do("key D", "wait 0.4");
		Assert.Equal(-2f, Player.transform.position.x);
		// A mouse drag 140 px to the left steers one lane left, while mousedown then mouseup with
		// no movement fires.
		Do("mouse 640 360", "mousedown", "mouse 500 370", "mouseup", "wait 0.4");
		Assert.Equal(-6f, Player.transform.position.x);
		Do("mousedown", "mouseup", "wait 0.1");
		Assert.Equal(1, Shots);

		// Restarts as Android, where input comes from touch: a 140 px swipe right changes lane and
		// a tap in place fires.
		Boot(true);
		Play();
		Do("touch 640 360", "release 780 350", "wait 0.4");
		Assert.Equal(2f, Player.transform.position.x);
		Do("touch 640 360", "release 640 360", "wait 0.1");
		Assert.Equal(1, Shots);
	}

	[Fact]
	public void Job04_EnemiesFireBackAndDropRewardsWhenDestroyed()
	{
		Play();
		// Moves one lane left before watching for enemy fire.
		Do("key A", "wait 0.4");
		HashSet<ProjectileScript> seen = new HashSet<ProjectileScript>();
		HashSet<string> shooters = new HashSet<string>();
		// seen.Add is true only the first time a projectile appears, so each shot is credited
		// once, near where it spawned, to the closest enemy within 3 units. The loop stops once
		// all three enemy types have fired, or after 17 s.
		StepUntil(() =>
		{
			foreach (ProjectileScript shot in Projectiles.allProjectiles.Where(seen.Add))
			{
				EnemyScript enemy = Enemies.GetClosest(shot.transform.position);
				if (Vector3.Distance(enemy.transform.position, shot.transform.position) < 3) shooters.Add(enemy.GetType().Name);
			}
			return shooters.Count == 3;
		}, 17);
		Assert.Equal(new[] { "EnemyHelicopterScript", "EnemyTankScript", "EnemyTurretScript" }, shooters.OrderBy(n => n));

		Boot();
		Play();
		EnemyScript turret = Enemies.allEnemies.OfType<EnemyTurretScript>().Single();
		// After 1.8 s the player moves right and fires three shots 0.2 s apart, which destroys the
		// turret.
		Do("wait 1.8", "key D", "wait 0.4", "key Space", "wait 0.2", "key Space", "wait 0.2", "key Space", "wait 1.5");
		// Unity's overloaded equality makes a destroyed component compare equal to null.
		Assert.True(turret == null);
		Assert.Equal(2, Enemies.allEnemies.Count);
		// The turret adds 10 points to the starting 100.
		Assert.Equal(110, Player.score);
		// Its drops are a coin at z 110 and a fighter soldier beyond z 105.
		Assert.Contains(PickUps.allPickUps, p => p.name.StartsWith("PickUpCoin") && p.transform.position.z == 110);
		Assert.Contains(Soldiers.allSoldiers, s => s is FighterScript && s.transform.position.z > 105);
	}

	[Fact]
	public void Job05_CratesAnimalsAndBuildingsAreHitAndDestroyed()
	{
		Play();
		// Records the building's spawn place and the crowd sizes, so later movement and spawning
		// can be compared.
		DestructibleBuildingScript building = Destructibles.allDestructibles.OfType<DestructibleBuildingScript>().Single();
		AnimalScript camel = Destructibles.allDestructibles.OfType<AnimalScript>().Single();
		Vector3 place = building.transform.position;
		int civilians = Civilians.allCivilians.Count, soldiers = Soldiers.allSoldiers.Count;
		// From the right lane two shots finish the crate, leaving the camel and the building in
		// that order, and the score gains 10.
		Do("key D", "wait 0.4", "key Space", "wait 0.1", "key Space", "wait 0.3");
		Assert.Equal(new[] { "Camel_Prefab", "Building_Prefab" }, Destructibles.allDestructibles.Select(d => d.name));
		Assert.Equal(110, Player.score);
		// After moving left, five shots and three moves right, the building is in its Destruction
		// state. It has moved and has released at least six civilians and more soldiers.
		Do("key A", "wait 0.4", "key A", "wait 0.4", "key A", "wait 0.4", "key A", "wait 0.4");
		Do("key Space", "wait 0.1", "key Space", "wait 0.1", "key Space", "wait 0.1", "key Space", "wait 0.1", "key Space");
		Do("key D", "wait 0.4", "key D", "wait 0.4", "key D", "wait 0.4");
		Assert.Equal(DestructibleBuildingScript.States.Destruction, building.state);
		Assert.NotEqual(place, building.transform.position);
		Assert.True(Civilians.allCivilians.Count >= civilians + 6);
		Assert.True(Soldiers.allSoldiers.Count > soldiers);
		// The camel dies within 2 s, and half a second later it has been thrown above y 5.
		StepUntil(() => camel.lives == 0, 2);
		Do("wait 0.5");
		Assert.True(camel.transform.position.y > 5);
		// Once the building object is gone, the score has risen by 50 from the 110 above.
		StepUntil(() => building == null, 3);
		Assert.Equal(160, Player.score);
	}

	[Fact]
	public void Job06_CiviliansPanicAndSoldiersFightFleeAndExplode()
	{
		// Waits only 3.6 s after Play, not the 6 of Play(), so the actors and their start places
		// are taken before the mission moves them.
		Do("wait 8", "click MenuPlayButton", "wait 3.6");
		CivilianScript civilian = Civilians.allCivilians.Single();
		BomberScript bomber = Soldiers.allSoldiers.OfType<BomberScript>().Single();
		PsychicScript psychic = Soldiers.allSoldiers.OfType<PsychicScript>().Single();
		FighterScript fighter = Soldiers.allSoldiers.OfType<FighterScript>().Single();
		Vector3 civilianStart = civilian.transform.position, psychicStart = psychic.transform.position;
		// 1.7 s later the bomber is attacking, the civilian panics and has moved, and the psychic
		// has run more than 5 units up the road.
		Do("wait 1.7");
		Assert.Equal(BomberScript.SubStates.Attacking, bomber.subState);
		Assert.Equal(CivilianScript.States.Panic, civilian.state);
		Assert.NotEqual(civilianStart, civilian.transform.position);
		Assert.True(psychic.transform.position.z > psychicStart.z + 5);
		// The bomber destroys itself within 1.5 s and leaves its explosion particle object.
		StepUntil(() => bomber == null, 1.5f);
		Assert.NotNull(GameObject.Find("BomberExplosion_PS(Clone)"));
		// Waits for the troops pick-up, then X calls in eight friendly soldiers.
		StepUntil(() => Player.specialAttack == SpecialAttacks.Types.Troops, 4);
		Do("key X", "wait 2");
		List<FriendlySoldierScript> troops = Soldiers.GetAllFriendlies();
		Assert.Equal(8, troops.Count);
		bool troopsFired = false, fighterFired = false;
		// The flags are OR-ed over frames because a shot exists only briefly. The fighter's shots
		// are the ownerless ones within 2 units of it.
		StepUntil(() =>
		{
			troopsFired |= Shots > 0;
			fighterFired |= Projectiles.allProjectiles.Any(p => p.owner == null && Vector3.Distance(p.transform.position, fighter.transform.position) < 2);
			return civilian.lives == 0 && troopsFired && fighterFired;
		}, 4);
		Assert.Equal((0, true, true), (civilian.lives, troopsFired, fighterFired));
		// Each surviving trooper moves more than 2 units forward in a second; destroyed ones
		// compare equal to null and are skipped.
		Dictionary<FriendlySoldierScript, float> places = troops.ToDictionary(t => t, t => t.transform.position.z);
		Do("wait 1");
		Assert.All(troops.Where(t => t != null), t => Assert.True(t.transform.position.z > places[t] + 2));
		StepUntil(() => civilian == null, 2); // run over: the body is cleared after its time
		Assert.True(civilian == null);

		// A fresh run in which the psychic is left to the player.
		Boot();
		Play();
		psychic = Soldiers.allSoldiers.OfType<PsychicScript>().Single();
		StepUntil(() => psychic.lives == 0, 12); // bumped by the player: the body is cleared too
		Do("wait 3.5");
		Assert.True(psychic == null);
	}

	[Fact]
	public void Job07_PickUpsRewardThePlayerAndTheHudSaysWhich()
	{
		// Starting values that the pick-ups below change.
		Play();
		Assert.Equal(100, Player.score);
		Assert.Equal(10, User.details.credits);
		// Takes a heart so that the health pick-up 0.6 s later has one to restore, back to 3.
		Player.Damage();
		Assert.Contains("HeaderText=\"Health\" DescriptionText=\"One heart restored.\"", Do("wait 0.6", "show"));
		Assert.Equal(3, Player.lives);
		// Half a second later an air-strike pick-up makes that the current attack, and its icon
		// shows.
		string hud = Do("wait 0.5", "show");
		Assert.Equal(SpecialAttacks.Types.AirStrike, Player.specialAttack);
		Assert.Contains("HeaderText=\"Air strike\"", hud);
		Assert.Contains("SpecialAttackIcon(PickUpA)", hud);
		// After 2.2 s more the icon has changed and the player holds five attacks in this order.
		// Every pick-up on the road has been taken.
		hud = Do("wait 2.2", "show");
		Assert.Contains("SpecialAttackIcon(PickUpX)", hud);
		Assert.Equal(new[] { "ArtilleryStrike", "Troops", "Shield", "Bomb", "AirStrike" }, Player.specialAttacks);
		Assert.Empty(PickUps.allPickUps);
	}

	[Fact]
	public void Job08_SpecialAttacksFromPickUpsStrikeTheirTargets()
	{
		Play();
		DestructibleScript crate = Destructibles.allDestructibles.Single(d => d.name.StartsWith("Crate")), camel = Destructibles.allDestructibles.OfType<AnimalScript>().Single();
		// X starts the air strike: time slows below 0.2 and the HUD asks for three flight paths.
		StepUntil(() => Player.specialAttack == SpecialAttacks.Types.AirStrike, 2);
		Do("key X", "wait 0.6");
		Assert.True(Player.specialActive && Time.timeScale < 0.2f);
		Assert.Contains("SpecialAttackActiveText=\"Air strike: draw flight paths [3]\"", Do("show"));
		// Each path is a drag from z 35 to z 45 in the x 2 lane, where the crate is hit.
		for (int path = 0; path < 3; path++) Do(MouseAt(new Vector3(2, 0, 35)), "mousedown", MouseAt(new Vector3(2, 0, 45)), "mouseup");
		StepUntil(() => !Player.specialActive);
		Do("wait 0.2");
		Assert.True(crate == null);
		Assert.Equal(1f, Time.timeScale);
		// The used air strike leaves the list.
		Assert.Equal(new[] { "ArtilleryStrike", "Troops", "Shield", "Bomb" }, Player.specialAttacks);

		// From the left lane the HUD button starts the next attack. It takes one tap at z 80 as
		// its target and destroys the camel.
		Do("key A", "wait 0.4", "click SpecialAttack", "wait 0.6");
		Do(MouseAt(new Vector3(-2, 0, 80)), "mousedown", "mouseup");
		Assert.Equal(4, Player.specialAttackAmount);
		StepUntil(() => !Player.specialActive);
		Do("wait 0.2");
		Assert.True(camel == null);

		// The next X brings the eight troops.
		Do("key X", "wait 1.5");
		Assert.Equal(8, Soldiers.GetAllFriendlies().Count);
		StepUntil(() => !Player.specialActive);

		// Next comes the shield: Damage leaves lives unchanged while it lasts, and invincibility
		// ends with it.
		Do("key X", "wait 0.1");
		Assert.True(Player.invincible);
		int lives = Player.lives;
		Player.Damage();
		Assert.Equal(lives, Player.lives);
		Do("hold S 10");
		StepUntil(() => !Player.specialActive);
		Assert.False(Player.invincible);

		// The last attack clears every enemy and leaves the player with no special attack.
		Do("key X", "wait 0.1");
		StepUntil(() => !Player.specialActive);
		Assert.Empty(Enemies.allEnemies);
		Assert.Equal(SpecialAttacks.Types.None, Player.specialAttack);
	}

	[Fact]
	public void Job09_DamageBlinksAndDeathOpensGameOverWithItsButtons()
	{
		Play();
		// The right lane leads into a hit within 2 s. The player is invincible right after, and
		// the third heart shows empty.
		Do("key D", "wait 0.4");
		StepUntil(() => Player.lives == 2, 2);
		Assert.True(Player.invincible);
		Assert.Contains(" Heart1 Empty1 Heart2 Empty2 Empty3\n", Do("wait 0.1", "show"));
		// Blinking: within a second the vehicle's mesh renderer is off for a frame.
		StepUntil(() => !Player.GetComponentInChildren<MeshRenderer>().enabled, 1);
		Assert.False(Player.GetComponentInChildren<MeshRenderer>().enabled);
		// Lane changes lead into further hits until the player object is destroyed.
		Do("key A", "wait 0.4", "key A", "wait 0.4", "key A");
		StepUntil(() => Player == null);
		string gameOver = Do("wait 1.5", "show");
		// The newline after the list pins that the panel has exactly these seven buttons.
		Assert.Contains("buttons: GameOverRetryButton GameOverQuitButton GameOverMissionSelectButton GetPlayerButton WatchVideoButton SubmitScoreButton FreeGiftButton\n", gameOver);
		Assert.Equal(Mission.States.Failed, Mission.currentMissionData.state);
		int credits = User.details.credits;
		// FreeGift adds 50 credits and then hides. SubmitScore posts the score read from the first
		// Score="..." in the dump, and WatchVideo logs an ads line.
		string output = Log(() => Do("click FreeGiftButton", "click SubmitScoreButton", "click WatchVideoButton"));
		Assert.Equal(credits + 50, User.details.credits);
		Assert.Contains("[ThirdPartyApi] ShowLeaderboards: level=0 levelName=Best Score score=" + gameOver.Split("Score=\"")[1].Split('"')[0], output);
		Assert.Contains("[BELBERIAAds]", output);
		Assert.DoesNotContain("FreeGiftButton", Do("show"));

		// Retry starts over with 3 lives and score 0, near the start of the road.
		Do("click GameOverRetryButton", "wait 4");
		Assert.True(Mission.active);
		Assert.Equal((3, 0), (Player.lives, Player.score));
		Assert.InRange(Player.transform.position.z, 1, 8);
		// Each remaining button is reached by failing again with key L. Quit goes to the menu, Get
		// Player opens the new-player panel whose buttons come up 8 s later, and Mission Select
		// opens its panel.
		Do("key L", "wait 1.5", "click GameOverQuitButton", "wait 3");
		Assert.Contains("panel MenuPanel", Do("show"));
		Do("click MenuPlayButton", "wait 0.5", "key L", "wait 1.5", "click GetPlayerButton");
		Assert.Contains("buttons: NewPlayerGetButton NewPlayerCancelButton", Do("wait 8", "show"));
		Do("click NewPlayerCancelButton", "wait 3", "click MenuPlayButton", "wait 0.5", "key L", "wait 1.5", "click GameOverMissionSelectButton");
		Assert.Contains("panel MissionSelectPanel", Do("show"));
	}

	[Fact]
	public void Job10_PassingTheFinishCompletesTheMissionAndContinuesToMissionSelect()
	{
		Play();
		// In the left lane the player drives through to the finish within 20 s.
		Do("key A", "wait 0.4");
		StepUntil(() => !Mission.active, 20);
		Assert.Equal(Mission.States.Complete, Mission.currentMissionData.state);
		Assert.True(Player.transform.position.z >= 200);
		Assert.Contains("panel ResultsPanel:\n  buttons: ResultsContinueButton\n", Do("wait 1", "show"));
		// The run's score is kept in the saved progress.
		Assert.Equal(Player.score, User.progress.score);
		// Continuing shows mission 1 as complete on mission select.
		Assert.Contains("Text=\"Mission 1: COMPLETE\"", Do("click ResultsContinueButton", "wait 0.5", "show"));
	}

	[Fact]
	public void Job11_PauseStopsTheGameResumesAndQuitsToTheMenu()
	{
		Play();
		Assert.Contains("panel PausePanel:\n  buttons: PauseResumeButton PauseQuitButton\n", Do("click GamePauseButton", "show"));
		float z = Player.transform.position.z;
		Assert.Contains("paused", Do("wait 1", "show"));
		// While paused, time scale is 0 and the player stays put for a whole second.
		Assert.Equal((z, 0f), (Player.transform.position.z, Time.timeScale));
		Do("click PauseResumeButton", "wait 0.5");
		Assert.False(Game.state.paused);
		// Once resumed, the player covers more than 4 units in half a second.
		Assert.True(Player.transform.position.z > z + 4);
		// P and Escape pause as well, and resume returns to the game panel.
		Assert.Contains("panel PausePanel", Do("key P", "show"));
		Assert.Contains("panel GamePanel", Do("click PauseResumeButton", "show"));
		Assert.Contains("panel PausePanel", Do("key Escape", "show"));
		Assert.True(Game.state.paused);
		Assert.Contains("panel MenuPanel", Do("click PauseQuitButton", "wait 3", "show"));
		Assert.False(Game.state.paused || Mission.active);
		// Quitting clears pause and the mission and puts the player back at z 0.
		Assert.Equal(0f, Player.transform.position.z);
	}

	[Fact]
	public void Job12_MissionSelectBrowsesLevelsAndLoadsTheChosenMission()
	{
		// Mission select, opened after the 9 s boot, lists level 1's missions with the first shown
		// as new.
		string missions = Do("wait 9", "click MenuMissionSelectButton", "wait 0.5", "show");
		Assert.Contains("Text=\"Level 1: Sandstorm Alley\" Text=\"Mission 1: NEW\" Text=\"1\" Text=\"2\" Text=\"3\"", missions);
		// Key G moves to level 2, whose name is generated, so only its form is matched.
		Do("key G");
		Assert.Matches("Text=\"Level 2: [^\"]+\"", Do("show"));
		Assert.Contains("Text=\"Level 1: Sandstorm Alley\"", Do("click LevelPreviousButton", "show"));
		Assert.Contains("Text=\"Level 2: ", Do("click LevelNextButton", "show"));
		Do("click LevelPreviousButton");
		// Several buttons share the name MissionButton, so the active one labelled 2 is found and
		// its onClick invoked directly.
		Button second = UnityEngine.Object.FindObjectsOfType<Button>().Single(b => b.name == "MissionButton" && b.transform.Find("Text").GetComponent<Text>().text == "2" && b.gameObject.activeInHierarchy);
		second.onClick.Invoke();
		Assert.Contains("panel LoadingPanel: Label=\"Loading... .", Do("wait 2.1", "show"));
		Assert.Contains("panel GamePanel", Do("wait 6", "show"));
		// Mission 2 of level 1 is now running.
		Assert.Equal(2, Mission.currentMissionData.number);
		Assert.Equal(1, Level.currentLevel.number);
		Assert.True(Mission.active);
	}
}
