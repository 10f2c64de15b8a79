using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One test per job 1-12 of JOBS.md, played through the scene with the player's commands.
public class PlayTests : PlayTest
{
	protected new void Play() => Do("wait 8", "click MenuPlayButton", "wait 6"); // TEMP until PlayTest.Play waits long enough

	static PlayerScript Player => Players.currentPlayer;
	static int Shots => Projectiles.allProjectiles.Count(p => p.owner == Player);

	// Runs frames until aCondition holds, at most aSeconds.
	static void StepUntil(Func<bool> aCondition, float aSeconds = 10)
	{
		for (int frame = 0; frame < aSeconds * 30 && !aCondition(); frame++) EngineLoop.Step();
	}

	[Fact]
	public void BootShowsPreloaderSplashThenMenuWithMusicAndVersion()
	{
		Assert.Contains("\npanel PreloaderPanel:\n  buttons: PreloaderButton\nplayer", Do("wait 1", "show"));
		Assert.Contains("\npanel SplashPanel:\n  buttons: SplashButton\nplayer", Do("wait 3", "show"));
		string menu = Do("wait 5", "show");
		Assert.Contains("\npanel MenuPanel: Version=\"Version: 1.0\"", menu);
		Assert.Contains("buttons: MenuPlayButton MenuMissionSelectButton", menu);
		Assert.True(Audio.music["Menu"].isPlaying);
	}

	[Fact]
	public void PlayRunsGetReadyThenStartsMissionWithHud()
	{
		Assert.Contains("HeaderText=\"Level 1: Sandstorm Alley\" DescriptionText=\"Mission 1\"", Do("wait 8", "click MenuPlayButton", "wait 1", "show"));
		Assert.False(Mission.active);
		string hud = Do("wait 5", "show");
		Assert.True(Mission.active);
		Assert.True(Player.transform.position.z > 10);
		Assert.Contains("panel GamePanel: Credits=\"10©\" Score=\"100\"", hud);
		Assert.Contains("images: Heart1 Empty1 Heart2 Empty2 Heart3 Empty3", hud);
		Assert.Contains("buttons: GamePauseButton SpecialAttack", hud);
		Assert.Contains("SpecialAttackIcon(PickUpA)", Do("wait 1", "show"));
		Assert.True(Audio.music["Game"].isPlaying);
	}

	[Fact]
	public void KeysMouseAndTouchChangeLaneAndFire()
	{
		Play();
		DestructibleScript crate = Destructibles.allDestructibles.Single(d => d.name.StartsWith("Crate"));
		Do("key RightArrow", "wait 0.4");
		Assert.Equal(2f, Player.transform.position.x);
		Do("key Space", "wait 0.1");
		Assert.Equal(1, Shots);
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
		Do("mouse 640 360", "mousedown", "mouse 500 370", "mouseup", "wait 0.4");
		Assert.Equal(-6f, Player.transform.position.x);
		Do("mousedown", "mouseup", "wait 0.1");
		Assert.Equal(1, Shots);

		Mission.active = false; // TEMP static leak
		Boot(true);
		Play();
		Do("touch 640 360", "release 780 350", "wait 0.4");
		Assert.Equal(2f, Player.transform.position.x);
		Do("touch 640 360", "release 640 360", "wait 0.1");
		Assert.Equal(1, Shots);
	}

	[Fact]
	public void PickUpsRewardThePlayerAndTheHudSaysWhich()
	{
		Play();
		Assert.Equal(100, Player.score);
		Assert.Equal(10, User.details.credits);
		Player.Damage();
		Assert.Contains("HeaderText=\"Health\" DescriptionText=\"One heart restored.\"", Do("wait 0.6", "show"));
		Assert.Equal(3, Player.lives);
		string hud = Do("wait 0.5", "show");
		Assert.Equal(SpecialAttacks.Types.AirStrike, Player.specialAttack);
		Assert.Contains("HeaderText=\"Air strike\"", hud);
		Assert.Contains("SpecialAttackIcon(PickUpA)", hud);
		hud = Do("wait 2.2", "show");
		Assert.Contains("SpecialAttackIcon(PickUpX)", hud);
		Assert.Equal(new[] { "ArtilleryStrike", "Troops", "Shield", "Bomb", "AirStrike" }, Player.specialAttacks);
		Assert.Empty(PickUps.allPickUps);
	}
}
