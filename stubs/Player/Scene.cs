// Stand-in for the Unity player: the scene and the Resources prefabs Unity would load (neither is shipped), with only the objects, names, components and values the scripts look up or need. Models are scaled unit cubes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Load builds the whole scene between EngineLoop.BeginLoad and EndLoad, so new objects get no
/// messages until EndLoad wakes the scene. Prefabs first fills the prefabs dictionary, wiring
/// effects, projectiles and pick-ups into the units that use them, and the level prefab
/// instantiates the copies listed in levelLayout; Load then registers each prefab in Resources
/// under Prefabs/. The _Interface tree comes from interfaceLayout: Build's regex makes one
/// RectTransform object per name, adds the listed types plus Text, Image or Button, and keeps a
/// parent stack that each { pushes and each } pops. Finally the mission buttons are numbered and
/// every panel is deactivated.
/// </summary>
public static class Scene
{
	static readonly Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	static readonly Dictionary<string, Type> types = new[] { typeof(FadePanel), typeof(MenuPanel), typeof(OptionsButtons), typeof(GamePanel), typeof(GameOverPanel), typeof(LoadingPanel), typeof(MissionSelectPanel), typeof(PlayerSelectPanel), typeof(NewPlayerPanel), typeof(NotificationPanel), typeof(ScrollRect), typeof(XTweenScale), typeof(XTweenBlink) }.ToDictionary(t => t.Name);
	static Material material;
	static InterfaceScript interfaceScript;

	// The _Interface panels: Name(Components){children}; ! a Button calling InterfaceScript.OnButton, $ a Text, % an Image.
	static readonly string interfaceLayout = "FadePanel(FadePanel){BlackIn(XTweenBlink)% BlackOut(XTweenBlink)% WhiteFlash(XTweenBlink)% RedFlash(XTweenBlink)%}"
		+ " PreloaderPanel{PreloaderButton!} SplashPanel{SplashButton!}"
		+ " MenuPanel(MenuPanel){Background Logo(XTweenScale) LogoBackground MenuButtons{MenuPlayButton! MenuMissionSelectButton! MenuPlayerSelectButton! MenuSettingsButton! MenuAboutButton! MenuAchievementsButton! MenuMoreGamesButton!}"
		+ " OptionsButtons(OptionsButtons){AudioToggleOffButton! AudioToggleOnButton! LeaderboardsButton! HelpButton!} MenuQuitButton! Version$ BrandingButton! BrandingBadge%}"
		+ " SettingsPanel{SettingsButtons(OptionsButtons){AudioToggleOffButton! AudioToggleOnButton! QualityToggleOffButton! QualityToggleOnButton! FullscreenToggleOffButton! FullscreenToggleOnButton!} SettingsBackButton!}"
		+ " AboutPanel{AboutBackButton! BrandingButton!} AchievementsPanel{AchievementsBackButton!} HelpPanel{HelpBackButton!}"
		+ " GamePanel(GamePanel){BrandingButton! GamePauseButton! Tutorial{Header% Movement% MovementDone% Fire% FireDone%} Status Hearts{" + string.Concat(Enumerable.Range(1, 5).Select(i => "Heart" + i + "% Empty" + i + "% ")) + "}"
		+ " Credits(XTweenScale)$ Score(XTweenScale)$ PickUp(XTweenScale){HeaderText$ DescriptionText$} Information{HeaderText$ DescriptionText$} SpecialAttack!{SpecialAttackIcon% SpecialAttackActivateText$ SpecialAttackActiveText$}}"
		+ " PausePanel{PauseResumeButton! PauseQuitButton!} ResultsPanel{ResultsContinueButton!}"
		+ " GameOverPanel(GameOverPanel){Score(XTweenScale)$ GameOverRetryButton! GameOverQuitButton! GameOverMissionSelectButton! GetPlayerButton! WatchVideoButton! SubmitScoreButton! FreeGiftButton!}"
		+ " LoadingPanel(LoadingPanel){FadeIn FadeOut Label$}"
		+ " MissionSelectPanel(MissionSelectPanel){Level{Text$ LevelNextButton! LevelPreviousButton!} Mission{Text(XTweenBlink)$} Maps{Map0 Map1 Map2 Map3} Missions{"
		+ string.Concat(Enumerable.Range(1, 9).Select(n => "Missions" + n + "{" + string.Concat(Enumerable.Repeat("MissionButton(XTweenScale)!{Text$ Icon%} ", n)) + "} "))
		+ "} BrandingButton! MissionSelectPlayButton! MissionSelectNextButton! MissionSelectBackButton! MissionSelectContinueButton!}"
		+ " PlayerSelectPanel(PlayerSelectPanel){BrandingButton! PlayerSelectPlayButton! PlayerSelectBuyButton!{Text$} PlayerSelectCannotBuyButton!{Text$} PlayerSelectBackButton! Credits$ Amount$"
		+ " Player{PlayerHeaderText$ PlayerDescriptionText$} Players2D{PlayerPreviousButton! PlayerNextButton! Scrollview(ScrollRect){PlayerButtons}}}"
		+ " NewPlayerPanel(NewPlayerPanel){NewPlayerHeaderText(XTweenScale)$ Credits(XTweenScale)$ NewPlayerGetButton!{Text$} NewPlayerPlayButton! NewPlayerShareButton! NewPlayerCannotGetButton!{Text$}"
		+ " NewPlayerBackButton! NewPlayerCancelButton! BrandingButton! NewPlayerInformation{HeaderText$ DescriptionText$}}"
		+ " NotificationPanel(NotificationPanel){AchievementUnlocked(XTweenScale){Header$ Description$}} AdvertisementPanel{AdvertisementButton! AdvertisementCloseButton!}";

	// The mission Mission.Build loads: (prefab, x, y, z, yaw) along the road; the player starts at x -2, z 0 and drives up z.
	static readonly (string, float, float, float, float)[] levelLayout = {
		("PickUps/PickUpScore_Prefab", -2, 0, 20, 0), ("PickUps/PickUpCoin_Prefab", -2, 0, 25, 0), ("PickUps/PickUpHealth_Prefab", -2, 0, 30, 0),
		("PickUps/PickUpA_Prefab", -2, 0, 35, 0), ("PickUps/PickUpB_Prefab", -2, 0, 40, 0), ("PickUps/PickUpS_Prefab", -2, 0, 45, 0),
		("PickUps/PickUpT_Prefab", -2, 0, 50, 0), ("PickUps/PickUpX_Prefab", -2, 0, 55, 0),
		("Soldiers/Bomber_Prefab", 6, 0, 35, 180), ("Destructibles/Crate_Prefab", 2, 0.6f, 40, 0), ("Civilians/Civilian1_Prefab", -2, 0, 70, 0),
		("Destructibles/Camel_Prefab", -2, 0.8f, 80, 90), ("Soldiers/Psychic_Prefab", -2, 0, 90, 0), ("Soldiers/Fighter_Prefab", -2, 0, 100, 180),
		("Enemies/EnemyTurret_Prefab", 2, 0, 110, 180), ("Buildings/Building_Prefab", -12, 4, 120, 0), ("Enemies/EnemyTank_Prefab", 6, 0, 140, 180),
		("Enemies/EnemyHelicopter_Prefab", 6, 0, 150, 180), ("Helpers/Finish_Prefab", 0, 0, 200, 0) };

	public static void Load()
	{
		EngineLoop.BeginLoad();
		prefabs.Clear();
		material = new Material(Shader.Find("Operation Desert Road/Unit")) { name = "Units_Material" };
		Prefabs();
		foreach (KeyValuePair<string, GameObject> prefab in prefabs) Resources.AddAsset("Prefabs/" + prefab.Key, prefab.Value);
		Make("_Game", null, typeof(GameScript));
		Make("_EventSystem", null, typeof(EventSystem));
		Make("_PlayerSelect", null);
		GameObject ui = Make("_Interface", null, typeof(RectTransform), typeof(Canvas), typeof(CanvasScaler), typeof(InterfaceScript));
		interfaceScript = ui.GetComponent<InterfaceScript>();
		Build(ui, interfaceLayout);
		foreach (Transform missions in ui.transform.Find("MissionSelectPanel/Missions"))
			for (int i = 0; i < missions.childCount; i++) missions.GetChild(i).Find("Text").GetComponent<Text>().text = (i + 1).ToString();
		// Sequences that play each time their panel opens: menu music, Get Ready before each mission, loading, the crate drop.
		ui.transform.Find("MenuPanel").GetComponent<MenuPanel>().sequenceRunOnce = false;
		ui.transform.Find("GamePanel").GetComponent<GamePanel>().sequenceRunOnce = false;
		ui.transform.Find("LoadingPanel").GetComponent<LoadingPanel>().sequenceRunOnce = false;
		ui.transform.Find("NewPlayerPanel").GetComponent<NewPlayerPanel>().sequenceRunOnce = false;
		foreach (Transform panel in ui.transform) panel.gameObject.SetActive(false);
		EngineLoop.EndLoad();
	}

	public static GameObject Make(string aName, GameObject aParent, params Type[] someComponents)
	{
		GameObject go = new GameObject(aName, someComponents);
		if (aParent != null) go.transform.SetParent(aParent.transform, false);
		return go;
	}

	static void Build(GameObject aRoot, string aLayout)
	{
		Stack<GameObject> parents = new Stack<GameObject>();
		GameObject parent = aRoot;
		foreach (Match match in Regex.Matches(aLayout, @"(\w+)(?:\(([\w,]+)\))?([!$%]*)(\{?)|\}"))
		{
			if (match.Value == "}") { parent = parents.Pop(); continue; }
			GameObject go = Make(match.Groups[1].Value, parent, typeof(RectTransform));
			foreach (string type in match.Groups[2].Value.Split(',', StringSplitOptions.RemoveEmptyEntries)) go.AddComponent(types[type]);
			foreach (char mark in match.Groups[3].Value)
			{
				if (mark == '$') go.AddComponent<Text>();
				if (mark == '%') go.AddComponent<Image>();
				if (mark == '!') go.AddComponent<Button>().onClick.AddListener(() => interfaceScript.OnButton(go));
			}
			if (match.Groups[4].Value == "{") { parents.Push(parent); parent = go; }
		}
	}

	static Vector3 V(float x, float y, float z) => new Vector3(x, y, z);

	// A prefab root named after the last part of its path, registered under Prefabs/ when the scene loads.
	static GameObject Prefab(string aPath, params Type[] someComponents) => prefabs[aPath] = Make(aPath.Substring(aPath.LastIndexOf('/') + 1), null, someComponents);
	static T Prefab<T>(string aPath, params Type[] someComponents) where T : Component => Prefab(aPath, someComponents.Prepend(typeof(T)).ToArray()).GetComponent<T>();

	static GameObject Box(GameObject go, Vector3 aPosition, Vector3 aScale)
	{
		go.AddComponent<MeshFilter>();
		go.AddComponent<MeshRenderer>().sharedMaterial = material;
		go.transform.localPosition = aPosition;
		go.transform.localScale = aScale;
		return go;
	}
	static GameObject Model(string aName, GameObject aParent, Vector3 aPosition, Vector3 aScale) => Box(Make(aName, aParent), aPosition, aScale);
	static GameObject Spawn(GameObject aParent, Vector3 aPosition) { GameObject go = Make("SpawnLocation", aParent); go.transform.localPosition = aPosition; return go; }

	// A short particle effect (1 s), with a fixed-radius AreaDamageScript when it damages.
	static GameObject Effect(string aName, GameObject aParent, bool aDamage)
	{
		GameObject go = aParent == null ? Prefab(aName, typeof(ParticleSystem)) : Make(aName, aParent, typeof(ParticleSystem));
		ParticleSystem system = go.GetComponent<ParticleSystem>();
		system.duration = system.startLifetime = 1f;
		if (aDamage) { AreaDamageScript area = go.AddComponent<AreaDamageScript>(); area.useFixedRadius = true; area.fixedRadius = 4f; }
		return go;
	}

	static T Soldier<T>(string aName, AnimationClip aWalk) where T : SoldierScript
	{
		T soldier = Prefab<T>("Soldiers/" + aName + "_Prefab");
		Model("Soldier", soldier.gameObject, V(0, 0.5f, 0), V(0.5f, 1, 0.5f)).AddComponent<Animation>().clip = aWalk;
		return soldier;
	}

	static void Prefabs()
	{
		GameObject explosion = Effect("Effects/Explosions/Explosion_PS", null, false);
		Effect("Effects/Misc/BloodRunOver_PS", null, false);
		Effect("Effects/Explosions/ArtilleryDustBurst_PS", null, true);
		Effect("Burst_PS", Effect("Effects/Explosions/AirstrikeExplosion_PS", null, false), true);
		GameObject bomberExplosion = Effect("Effects/Explosions/BomberExplosion_PS", null, true);
		bomberExplosion.GetComponent<AreaDamageScript>().ignorePlayers = false;
		Prefab("Effects/Misc/Gib_Prefab", typeof(Rigidbody));
		Box(Prefab("Helpers/ArtilleryMarker_Prefab"), Vector3.zero, V(4, 0.02f, 4));
		Model("Finishline", Prefab("Helpers/Finish_Prefab"), V(0, 0.05f, 0), V(48, 0.1f, 1));

		GameObject shot = Prefab("Projectiles/PlayerProjectile_Prefab", typeof(ProjectileScript)), enemyShot = Prefab("Projectiles/EnemyProjectile_Prefab", typeof(ProjectileScript));
		shot.GetComponent<ProjectileScript>().speed = 40;
		enemyShot.GetComponent<ProjectileScript>().speed = 20;
		enemyShot.GetComponent<ProjectileScript>().layerMask = 1 << 9 | 1 << 14 | 1 << 15; // players, civilians and friendly soldiers

		foreach (var (name, type, value) in new[] { ("Score", PickUps.Types.Score, 100), ("Coin", PickUps.Types.Credits, 10), ("Health", PickUps.Types.Lives, 1), ("A", PickUps.Types.AirStrike, 1),
			("B", PickUps.Types.Bomb, 1), ("S", PickUps.Types.Shield, 1), ("T", PickUps.Types.Troops, 1), ("X", PickUps.Types.ArtilleryStrike, 1) })
		{
			PickUpScript pickUp = Prefab<PickUpScript>("PickUps/PickUp" + name + "_Prefab");
			pickUp.type = type;
			pickUp.value = value;
			if (name == "Coin") Model("Coin", pickUp.gameObject, Vector3.zero, V(0.8f, 0.8f, 0.1f)); // a coin's mesh is its first child
			else Box(pickUp.gameObject, Vector3.zero, V(0.8f, 0.8f, 0.8f));
		}
		GameObject coin = prefabs["PickUps/PickUpCoin_Prefab"];

		foreach (var (name, cost, lives) in new[] { ("Jeep", 100, 3), ("Humvee", 200, 4), ("Truck", 300, 5) })
		{
			PlayerScript player = Prefab<PlayerScript>("Players/" + name + "_Prefab");
			Model("Body", player.gameObject, V(0, 0.5f, 0), V(1.5f, 1, 2.5f));
			player.spawnLocation = Spawn(player.gameObject, V(0, 0.5f, 1.75f));
			player.projectile = shot;
			player.deathEffect = explosion;
			player.cost = cost;
			player.maxLives = lives;
		}

		EnemyTurretScript turret = Prefab<EnemyTurretScript>("Enemies/EnemyTurret_Prefab");
		Model("Base", turret.gameObject, V(0, 0.75f, 0), V(2, 1.5f, 2));
		turret.spawnLocation = Spawn(turret.gameObject, V(0, 0.5f, 1.5f));
		turret.projectile = enemyShot;
		turret.deathEffect = explosion;
		turret.pickUp = coin;

		EnemyTankScript tank = Prefab<EnemyTankScript>("Enemies/EnemyTank_Prefab", typeof(RotateTankBody), typeof(AnimatedTracks));
		GameObject tankObject = tank.gameObject;
		RotateTankBody tankBody = tankObject.GetComponent<RotateTankBody>();
		tankBody.body = Model("Body", tankObject, V(0, 0.6f, 0), V(2, 0.8f, 3));
		tankBody.excludeChild = Model("Turret", tankObject, V(0, 1.25f, 0), V(1, 0.5f, 1.2f));
		AnimatedTracks tracks = tankObject.GetComponent<AnimatedTracks>();
		tracks.trackLeft = Model("TrackLeft", tankObject, V(-1.2f, 0.4f, 0), V(0.4f, 0.8f, 3));
		tracks.trackRight = Model("TrackRight", tankObject, V(1.2f, 0.4f, 0), V(0.4f, 0.8f, 3));
		tracks.trackLeft.GetComponent<MeshRenderer>().sharedMaterial = tracks.trackRight.GetComponent<MeshRenderer>().sharedMaterial = new Material(material) { name = "Tracks_Material" };
		tank.spawnLocation = Spawn(tankObject, V(0, 0.5f, 2));
		tank.projectile = enemyShot;
		tank.deathEffect = explosion;
		tank.pickUp = prefabs["PickUps/PickUpHealth_Prefab"];
		tank.direction = EnemyTankScript.Directions.Down;
		tank.speed = 2;

		EnemyHelicopterScript helicopter = Prefab<EnemyHelicopterScript>("Enemies/EnemyHelicopter_Prefab");
		Model("Body", helicopter.gameObject, V(0, 0.5f, 0), V(1.5f, 1, 3));
		Rotator rotor = Model("Rotor", helicopter.gameObject, V(0, 1.1f, 0), V(4, 0.05f, 0.3f)).AddComponent<Rotator>();
		rotor.axis = Rotator.Axis.Y;
		rotor.speed = 720;
		helicopter.spawnLocation = Spawn(helicopter.gameObject, V(0, 0.5f, 2));
		helicopter.projectile = enemyShot;
		helicopter.deathEffect = explosion;
		helicopter.pickUp = prefabs["PickUps/PickUpX_Prefab"];

		AnimationClip walk = new AnimationClip { name = "Walk", wrapMode = WrapMode.Loop };
		FighterScript fighter = Soldier<FighterScript>("Fighter", walk);
		fighter.spawnLocation = Spawn(fighter.gameObject, V(0, 0.6f, 1.2f));
		fighter.projectile = enemyShot;
		fighter.pickUp = coin;
		FriendlySoldierScript friendly = Soldier<FriendlySoldierScript>("Soldier", walk);
		friendly.spawnLocation = Spawn(friendly.gameObject, V(0, 0.6f, 1.2f));
		friendly.projectile = shot;
		Soldier<BomberScript>("Bomber", walk).explosion = bomberExplosion;
		Soldier<PsychicScript>("Psychic", walk);
		for (int i = 1; i <= 10; i++)
			Model("Civilian", Prefab("Civilians/Civilian" + i + "_Prefab", typeof(CivilianScript)), V(0, 0.5f, 0), V(0.5f, 1, 0.5f)).AddComponent<Animation>().clip = walk;

		DestructibleScript crate = Prefab<DestructibleScript>("Destructibles/Crate_Prefab");
		Box(crate.gameObject, Vector3.zero, V(1.2f, 1.2f, 1.2f));
		crate.lives = 2;
		crate.pickUp = coin;
		AnimalScript camel = Prefab<AnimalScript>("Destructibles/Camel_Prefab");
		Box(camel.gameObject, Vector3.zero, V(0.8f, 1.6f, 2));
		camel.dynamic = true;
		camel.damagePlayerOnCollision = false;
		camel.lives = 1;
		DestructibleBuildingScript building = Prefab<DestructibleBuildingScript>("Buildings/Building_Prefab");
		Box(building.gameObject, Vector3.zero, V(8, 8, 8));
		building.lives = 5;
		building.score = 50;

		GameObject playerSelect = Prefab("2D/PlayerSelect", typeof(PlayerSelectScript));
		GameObject newPlayer = Make("NewPlayer", playerSelect);
		Make("Parachute", Make("Crate", newPlayer));
		Make("Player", newPlayer);
		Make("Effect", newPlayer, typeof(ParticleSystem));
		foreach (string name in new[] { "Camera", "Grid", "Players" }) Make(name, playerSelect);

		// The bake's sky samples: a mesh per sky type and sample level whose vertices are the directions.
		GameObject sky = Make("VCSkyObjects", null);
		foreach (string skyType in new[] { "Dome", "Sphere" })
			for (int samples = 1; samples <= 3; samples++)
				Make("Sky" + skyType + samples, sky, typeof(MeshFilter)).GetComponent<MeshFilter>().sharedMesh = new Mesh { name = "Sky" + skyType + samples, vertices = Directions(skyType == "Dome", samples * 8) };
		Resources.AddAsset("3D/Misc/VCSkyObjects", sky);

		// The level: ground left of x 12 (a flat grid mesh, unscaled so the artillery grid works), water right of it, two rocks, and the things along the road.
		GameObject level = Prefab("Levels/DesertRoad1_1");
		GameObject ground = Make("Ground", level, typeof(MeshFilter), typeof(MeshRenderer), typeof(BoxCollider), typeof(VertexColorDataScript));
		ground.GetComponent<MeshFilter>().sharedMesh = Grid(-30, 12, -20, 260, 6, 10);
		ground.GetComponent<MeshRenderer>().sharedMaterial = material;
		ground.GetComponent<BoxCollider>().center = V(-9, -0.5f, 120);
		ground.GetComponent<BoxCollider>().size = V(42, 1, 280);
		GameObject water = Model("Water", level, V(21, -0.5f, 120), V(18, 1, 280));
		water.AddComponent<BoxCollider>();
		water.layer = 4;
		Model("Rock1", level, V(-20, 1.5f, 60), V(6, 3, 6)).AddComponent<VertexColorDataScript>();
		Model("Rock2", level, V(-18, 2, 160), V(4, 4, 10)).AddComponent<VertexColorDataScript>();
		foreach (var (path, x, y, z, yaw) in levelLayout)
		{
			GameObject go = Object.Instantiate(prefabs[path], level.transform);
			go.name = prefabs[path].name;
			go.transform.localPosition = V(x, y, z);
			go.transform.localRotation = Quaternion.Euler(0, yaw, 0);
		}
	}

	static Vector3[] Directions(bool aDome, int aCount) => Enumerable.Range(0, aCount).Select(i =>
	{
		float y = aDome ? (i + 0.5f) / aCount : 1 - 2 * (i + 0.5f) / aCount, radius = MathF.Sqrt(1 - y * y), angle = i * 2.4f;
		return V(MathF.Cos(angle) * radius, y, MathF.Sin(angle) * radius);
	}).ToArray();

	// A flat mesh at y 0 over x and z with a vertex every step.
	static Mesh Grid(int x0, int x1, int z0, int z1, int xStep, int zStep)
	{
		int columns = (x1 - x0) / xStep + 1, rows = (z1 - z0) / zStep + 1;
		List<int> triangles = new List<int>();
		for (int r = 0; r < rows - 1; r++)
			for (int c = 0; c < columns - 1; c++)
			{
				int i = r * columns + c;
				triangles.AddRange(new[] { i, i + columns, i + 1, i + 1, i + columns, i + columns + 1 });
			}
		return new Mesh { name = "Ground", vertices = Enumerable.Range(0, rows * columns).Select(i => V(x0 + i % columns * xStep, 0, z0 + i / columns * zStep)).ToArray(), triangles = triangles.ToArray() };
	}
}
