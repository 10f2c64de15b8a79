/*
 * Tests work through the game's static registries (Enemies, Destructibles, Civilians, Soldiers,
 * PickUps) and the inherited Player, let time pass, then check lives, score, counts, time scale
 * and special-attack state. Several tests call Single on a registry, so they need a scene with
 * exactly one turret, crate, destructible building, civilian, fighter and bomber. Damage.Object is
 * the shared way to hit things. It returns true for each hit target here, and false for the ground
 * and for a bare object on the Enemies layer.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// The rules the combat jobs rest on: damage by layer, pickup rewards, special attack states.
public class CombatRulesTests : PlayTest
{
	[Fact]
	public void DamageGoesToTheScriptOfTheHitLayer()
	{
		// Single throws unless the registry holds exactly one match, so these lines also check
		// what the scene contains.
		EnemyScript turret = Enemies.allEnemies.OfType<EnemyTurretScript>().Single();
		DestructibleScript crate = Destructibles.allDestructibles.Single(d => d.name.StartsWith("Crate"));
		DestructibleBuildingScript building = Destructibles.allDestructibles.OfType<DestructibleBuildingScript>().Single();
		CivilianScript civilian = Civilians.allCivilians.Single();
		SoldierScript fighter = Soldiers.allSoldiers.OfType<FighterScript>().Single();
		// Counted before the kill so that the later check can show the turret's death added one
		// pickup and one soldier.
		int pickUps = PickUps.allPickUps.Count, soldiers = Soldiers.allSoldiers.Count;

		// A hit on the turret's first child lowers the turret's own lives, as the next assert
		// shows.
		Assert.True(Damage.Object(turret.transform.GetChild(0).gameObject, Player));
		Assert.Equal(2, turret.lives);
		Assert.True(Damage.Object(turret.gameObject, Player, 2));
		Assert.True(Damage.Object(turret.gameObject, Player));
		// The turret is only expected to be gone after an engine step, so the null check comes
		// after it.
		EngineLoop.Step();
		Assert.True(turret == null);
		Assert.Equal((10, 1), (Player.score, Player.enemiesKilled));
		Assert.Equal((pickUps + 1, soldiers + 1), (PickUps.allPickUps.Count, Soldiers.allSoldiers.Count));

		// Each of these takes one hit except the building, which takes 2. The civilian, like the
		// turret, is hit through its first child.
		Assert.True(Damage.Object(crate.gameObject, Player));
		Assert.True(Damage.Object(building.gameObject, Player, 2));
		Assert.True(Damage.Object(civilian.transform.GetChild(0).gameObject, Player));
		Assert.True(Damage.Object(fighter.gameObject, Player));
		Assert.Equal((1, 3, 2, 2), (crate.lives, building.lives, civilian.lives, fighter.lives));
		Assert.Equal(DestructibleBuildingScript.States.Shake, building.state);

		// The player can be hit with itself as the source: lives go to 3. A hit from null through
		// its child then takes them to 2 and leaves it invincible.
		Assert.True(Damage.Object(Player.gameObject, Player));
		Assert.Equal(3, Player.lives);
		Assert.True(Damage.Object(Player.transform.GetChild(0).gameObject, null));
		Assert.Equal(2, Player.lives);
		Assert.True(Player.invincible);

		// False means nothing was damaged. The new object carries the Enemies layer but none of
		// the game's scripts, so the layer alone does not make a target.
		Assert.False(Damage.Object(GameObject.Find("Ground"), Player));
		Assert.False(Damage.Object(new GameObject("Stray") { layer = LayerMask.NameToLayer("Enemies") }, Player));
	}

	[Fact]
	public void PickUpsRewardByTypeAndValueWhenReached()
	{
		Play();
		// One damage first gives the Lives pickup room to act: lives end at 3, not at the lowered
		// count plus 5.
		Player.Damage();
		int score = Player.score, credits = User.details.credits;
		// Every drop comes from the score prefab and then has its type and value overridden, so
		// the reward follows those fields. aZ is the offset along z from the player, 1 by default.
		PickUpScript Drop(PickUps.Types aType, int aValue, float aZ = 1)
		{
			PickUpScript pickUp = PickUps.Create(Player.transform.position + new Vector3(0, 0, aZ), Resources.Load<GameObject>("Prefabs/PickUps/PickUpScore_Prefab"));
			pickUp.type = aType;
			pickUp.value = aValue;
			return pickUp;
		}
		Drop(PickUps.Types.Score, 25);
		Drop(PickUps.Types.Credits, 7);
		Drop(PickUps.Types.Lives, 5);
		Drop(PickUps.Types.Bomb, 2);
		Drop(PickUps.Types.None, 9);
		// Both are worth 1000, so a wrong payout would show in the score: one is switched off and
		// one lies 20 back along z.
		PickUpScript inactive = Drop(PickUps.Types.Score, 1000), behind = Drop(PickUps.Types.Score, 1000, -20);
		inactive.active = false;
		Do("wait 0.1");
		// Score and credits rise by exactly 25 and 7, so neither 1000 pickup paid out. The Bomb
		// pickup with value 2 adds two Bomb entries.
		Assert.Equal((score + 25, credits + 7, 3), (Player.score, User.details.credits, Player.lives));
		Assert.Equal(new[] { "Bomb", "Bomb" }, Player.specialAttacks);
		// Of the clones, only the inactive one is left in the registry; the far one is gone
		// without paying.
		Assert.True(behind == null);
		Assert.Equal(new[] { inactive }, PickUps.allPickUps.Where(p => p.name.EndsWith("(Clone)")));

		Drop(PickUps.Types.RandomSpecialAttack, 1);
		Do("wait 0.1");
		// The random pick is only checked to be one of these three types.
		Assert.Contains(Player.specialAttack, new[] { SpecialAttacks.Types.ArtilleryStrike, SpecialAttacks.Types.AirStrike, SpecialAttacks.Types.Troops });
		Drop(PickUps.Types.Lives, 2);
		// Matched as a substring, so any other text around the header and description does not
		// matter.
		Assert.Contains("HeaderText=\"Big health\" DescriptionText=\"Several hearts restored.\"", Do("wait 0.1", "show"));
	}

	[Fact]
	public void AnEffectWithItsOwnParticlesIsHandedOverOnce()
	{
		GameObject gib = new GameObject("Gib", typeof(ParticleSystem));
		// A time of 0 on an object with its own ParticleSystem; Single below fails on a double
		// handover as well as on none.
		gib.AddComponent<DestroyEffect>().time = 0;
		Do("wait 0.2");
		Assert.True(gib.GetComponent<DestroyEffect>() == null);
		Assert.Single(gib.GetComponents<DestroyOnParticlesDone>());
	}

	[Fact]
	public void SpecialAttacksStackAndEachEndsItsTurn()
	{
		// With nothing stacked, activating does nothing, and adding None leaves the stack empty.
		Player.ActivateSpecialAttack();
		Assert.False(Player.specialActive);
		Player.AddSpecialAttack(SpecialAttacks.Types.None);
		Assert.Empty(Player.specialAttacks);
		Player.AddSpecialAttack(SpecialAttacks.Types.Shield);
		Player.AddSpecialAttack(SpecialAttacks.Types.Troops);
		// The newest attack comes first: Troops was added after Shield.
		Assert.Equal(new[] { "Troops", "Shield" }, Player.specialAttacks);

		Player.ActivateSpecialAttack();
		Assert.True(Player.specialActive && Player.allowInput);
		// Activation takes the front entry, Troops, and leaves Shield next. The amount of 8
		// matches the 8 friendlies counted later.
		Assert.Equal((SpecialAttacks.Types.Troops, SpecialAttacks.Types.Shield, 8), (Player.activeSpecialAttack, Player.specialAttack, Player.specialAttackAmount));
		Do("wait 2");
		Assert.Equal(8, Soldiers.GetAllFriendlies().Count);
		Assert.False(Player.specialActive);
		Assert.Equal(SpecialAttacks.Types.None, Player.activeSpecialAttack);
		// When the attack ends, its Troops component is removed from the player.
		Assert.Null(Player.GetComponent<Troops>());
	}

	[Fact]
	public void ArtilleryStrikeSlowsTimeAndRaisesTheCameraUntilItEnds()
	{
		CameraScript camera = Cameras.currentCameraScript;
		// Saved so the end of the strike can be checked to restore them.
		float fixedDeltaTime = Time.fixedDeltaTime, maximumDeltaTime = Time.maximumDeltaTime;
		Do("mouse 640 360");
		Player.AddSpecialAttack(SpecialAttacks.Types.ArtilleryStrike);
		Player.ActivateSpecialAttack();
		Assert.False(Player.allowInput);
		Assert.Equal(5, Player.specialAttackAmount);
		Do("wait 0.6");
		// During the strike, time runs at a tenth, maximumDeltaTime is scaled the same way, and
		// the camera sits 25 above its source offset. The 3 is the decimal precision of each
		// compare.
		Assert.Equal(0.1f, Time.timeScale, 3);
		Assert.Equal(maximumDeltaTime * 0.1f, Time.maximumDeltaTime, 3);
		Assert.Equal(camera.sourceOffset.y + 25, camera.offset.y, 3);
		Do("wait 6");
		Assert.False(Player.specialActive);
		Assert.True(Player.allowInput);
		Assert.Equal((1f, fixedDeltaTime, camera.sourceOffset), (Time.timeScale, Time.fixedDeltaTime, camera.offset));
	}

	[Fact]
	public void AirStrikeEndsWhenItsTimeRunsOutBeforeAllPathsAreDrawn()
	{
		Do("mouse 600 380");
		// Round 0 draws no path and round 1 draws one, so there are 0 then 5 markers. Both rounds
		// must end on the time limit, reset the time scale and destroy every marker.
		for (int drawn = 0; drawn < 2; drawn++)
		{
			Player.AddSpecialAttack(SpecialAttacks.Types.AirStrike);
			Player.ActivateSpecialAttack();
			AirStrike airStrike = Player.GetComponent<AirStrike>();
			Do("wait 0.6");
			if (drawn == 1) Do("mousedown", "mouse 700 440", "mouseup");
			GameObject[] markers = airStrike.airStrikes.SelectMany(a => a.markers).ToArray();
			Assert.Equal(5 * drawn, markers.Length);
			Do("wait 8");
			Assert.False(Player.specialActive);
			Assert.Equal(1f, Time.timeScale);
			Assert.All(markers, m => Assert.True(m == null));
		}
	}

	[Fact]
	public void ShieldKeepsThePlayerUnhurtForItsDurationAndBlocksOtherAttacks()
	{
		Play();
		Do("key A", "wait 0.4");
		// Held before the shield starts, so its _RimPower can be compared: 0.3 during the shield,
		// 0 after.
		Material material = Player.GetComponentInChildren<MeshRenderer>().sharedMaterial;
		// Shield is added last, so it sits at the front and is activated, while Troops stays
		// queued and no friendlies appear.
		Player.AddSpecialAttack(SpecialAttacks.Types.Troops);
		Player.AddSpecialAttack(SpecialAttacks.Types.Shield);
		Do("key X", "wait 1", "key X", "wait 0.5");
		Assert.Equal((SpecialAttacks.Types.Shield, SpecialAttacks.Types.Troops), (Player.activeSpecialAttack, Player.specialAttack));
		Assert.Empty(Soldiers.GetAllFriendlies());
		Assert.Equal(8, Player.specialAttackAmount);
		Assert.Equal(0.3f, material.GetFloat("_RimPower"));
		// While shielded, a hit still returns true but lives stay at 3; after the shield ends, the
		// same hit takes one.
		Assert.True(Damage.Object(Player.gameObject, null));
		Assert.Equal(3, Player.lives);
		Do("wait 9");
		Assert.False(Player.specialActive || Player.invincible);
		Assert.Equal(0f, material.GetFloat("_RimPower"));
		Damage.Object(Player.gameObject, null);
		Assert.Equal(2, Player.lives);
	}

	[Fact]
	public void BombSparesDestructiblesAndFriendsAndWhatIsFar()
	{
		SoldierScript bomber = Soldiers.allSoldiers.OfType<BomberScript>().Single();
		DestructibleScript crate = Destructibles.allDestructibles.Single(d => d.name.StartsWith("Crate"));
		EnemyScript turret = Enemies.allEnemies.OfType<EnemyTurretScript>().Single();
		// A friendly placed at z 10, whose 3 lives after the bomb show it was not hurt.
		SoldierScript friend = Soldiers.Create(new Vector3(0, 0, 10), Soldiers.Types.Friendly);
		Player.AddSpecialAttack(SpecialAttacks.Types.Bomb);
		Player.ActivateSpecialAttack();
		Do("wait 2");
		Assert.False(Player.specialActive);
		Assert.True(bomber == null);
		// Only the bomber is destroyed. The crate, the new friend, the turret and the player all
		// keep their lives.
		Assert.Equal((2, 3, 3), (crate.lives, friend.lives, turret.lives));
		Assert.Equal(3, Player.lives);
	}
}
