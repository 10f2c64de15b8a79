/*
 * Runs a building's hit, shake and collapse cycle on top of the base destructible. Damage that
 * leaves lives above zero flashes the hit material, starts a shake and releases civilians. Damage
 * that ends the lives starts the Destruction state. In that state Update alternates a short shake
 * with a one-unit drop and repeats until the building has sunk by its full height, then calls Die.
 * Update, Shake, Fall and Damage share the timers and sourcePosition, and each step hands control
 * to the next by resetting them.
 */
using System.Linq;
using UnityEngine;

public class DestructibleBuildingScript : DestructibleScript {
	[Header(@"States")]
	public States state;
	/// <summary>
	/// Seconds into the current shake; a shake ends once this reaches shakeMaxTime.
	/// </summary>
	float shakeTimer;
	float shakeMaxTime = 0.3f;
	Vector3 shakeOffset = Vector3.zero;
	Vector3 shakeStart = Vector3.zero;
	float speed = 30;
	float fallTime;
	/// <summary>
	/// Seconds taken by each one-unit drop during collapse.
	/// </summary>
	float sourceFallTime = 0.1f;
	GameObject destructionEmitter;
	Bounds bounds;
	/// <summary>
	/// Height the building must sink to before Die runs: the start height minus the renderer
	/// height, set in SetDestruction.
	/// </summary>
	float minY;
	float deltaTime;
	[Header(@"Civilians")]
	public int civilians = 6;
	PlayerScript destroyedBy;
	/// <summary>
	/// Runs from the base Start after SetupHitMaterials, so the BoxCollider removed here replaces
	/// the one that may have been added to the root renderer, and a MeshCollider takes its place.
	/// </summary>
	protected override void Initialize()
	{
		gameObject.SetLayerRecursively(Destructibles.layerBuildings);
		DestroyImmediate(rigidBody);
		BoxCollider collider = gameObject.GetComponent<BoxCollider>();
		if (collider != null)
			Destroy(collider);
		if (gameObject.GetComponent<MeshCollider>() == null)
			gameObject.AddComponent<MeshCollider>();
	}
	protected override void Update()
	{
		// Cached so Shake and Fall advance by the same frame time.
		deltaTime = Time.deltaTime;
		// Copies the base hit-flash countdown rather than calling it; the flash still clears while
		// the game is paused.
		if (hitDuration > 0.0f)
			hitDuration = Mathf.Max(0.0f, hitDuration - Time.deltaTime);
		if (hitDuration == 0.0f && hitMaterialsOn)
		{
			foreach (var entry in sourceMaterials)
				entry.Key.sharedMaterials = entry.Value;
			hitMaterialsOn = false;
		}
		if (Game.state.paused)
			return;
		switch (state)
		{
			case States.Shake:
				if (shakeTimer < shakeMaxTime)
					Shake();
				else
					state = States.Idle;
				break;
			// Each pass runs the shake until it ends, then the drop; the end of a drop starts a
			// new shake, so the two alternate. Example: a 5-unit-tall building drops about five
			// times before Die.
			case States.Destruction:
				if (shakeTimer < shakeMaxTime)
					Shake();
				else if (fallTime < sourceFallTime)
					Fall();
				if (gameObject.transform.position.y <= minY)
					Die(destroyedBy);
				break;
		}
	}
	/// <summary>
	/// Collisions never damage a building through this path.
	/// </summary>
	protected override void OnCollisionEnter(Collision collision) {}
	void AddShake()
	{
		shakeTimer = 0;
		shakeOffset = Vector3.one * 1.0f;
		// A random start point in Perlin noise space gives each shake its own pattern.
		shakeStart = new Vector3(Random.Range(-1000.0f, 1000.0f), 0.0f, Random.Range(-1000.0f, 1000.0f));
		if (state != States.Destruction)
			state = States.Shake;
		// Each shake releases up to three civilians from the remaining count.
		SpawnCivilian(3);
	}
	void Shake()
	{
		shakeTimer += deltaTime;
		// With shakeMaxTime 0.3 and 0.15 s elapsed, t is 0.5: the amplitude is half and the noise
		// sample has moved 15 units.
		var t = Mathf.Min(1.0f, shakeTimer/shakeMaxTime);
		var falloff = 1.0f - t;
		var moveSpeed = speed * t;
		var shakeX = shakeStart.x + moveSpeed;
		var shakeZ = shakeStart.z + moveSpeed;
		float noiseX = Mathf.PerlinNoise(shakeX, 0) * 2 - 1;
		float noiseZ = Mathf.PerlinNoise(0, shakeZ) * 2 - 1;
		noiseX *= shakeOffset.x * falloff;
		noiseZ *= shakeOffset.z * falloff;
		Vector3 direction = Vector3.zero;
		direction += gameObject.transform.right * noiseX;
		direction += gameObject.transform.forward * noiseZ;
		// Offsets are applied to sourcePosition, so when the falloff reaches zero the building
		// rests exactly at its stored position.
		gameObject.transform.position = sourcePosition + direction;
		if (t == 1.0f)
		{
			if (state != States.Destruction)
				state = States.Idle;
			else
				SetFall();
		}
	}
	void SetFall()
	{
		fallTime = 0;
		// Shortens every later shake, including ordinary hit shakes.
		shakeMaxTime = 0.2f;
	}
	void Fall()
	{
		fallTime = Mathf.Min(sourceFallTime, fallTime + deltaTime);
		var t = fallTime/sourceFallTime;
		// Sine ease-out: the drop starts fast and slows toward its end.
		t = Mathf.Sin(t*Mathf.PI*0.5f);
		var offset = 0.0f;
		offset = Mathf.Lerp(offset, 1.0f, t);
		var target = sourcePosition - new Vector3(0.0f, offset, 0.0f);
		gameObject.transform.position = target;
		if (t == 1)
		{
			// Lowering sourcePosition makes the next shake and drop start from the new height.
			sourcePosition.y = target.y;
			AddShake();
			PlayerScript player = Players.GetClosest(gameObject.transform.position);
			if (player != null)
			{
				// The z difference is signed, so only players more than 20 units ahead on z are
				// excluded from the camera shake.
				float distancez = player.gameObject.transform.position.z - gameObject.transform.position.z;
				if (distancez <= 20)
					Cameras.AddShake(1);
			}
		}
	}
	public override void Damage()
	{
		Damage(null, 1);
	}
	public override void Damage(PlayerScript aPlayer)
	{
		Damage(aPlayer, 1);
	}
	public override void Damage(PlayerScript aPlayer, int aDamage)
	{
		// Hits taken during collapse are ignored.
		if (state == States.Destruction)
			return;
		lives -= aDamage;
		if (lives <= 0)
		{
			// The destroyer is kept until Die runs at the end of the collapse, when the score is
			// awarded.
			destroyedBy = aPlayer;
			SetDestruction();
		}
		else
		{
			foreach (var entry in sourceMaterials)
				entry.Key.sharedMaterial = hitMaterial;
			// Example: at 60 fps with hitFrames 4, the flash lasts about 0.067 s.
			hitDuration = Time.deltaTime * hitFrames;
			hitMaterialsOn = true;
			AddShake();
		}
	}
	void SpawnCivilian()
	{
		SpawnCivilian(1);
	}
	void SpawnCivilian(int anAmount)
	{
		// Once all civilians are released, later calls spawn nothing, not even the enemy.
		if (civilians == 0)
			return;
		bounds = gameObject.GetComponent<Renderer>().bounds;
		// Civilians appear beside the face turned toward x = 0.
		int direction = bounds.center.x < 0 ? 1 : -1;
		int added = Mathf.Min(civilians, anAmount);
		GameObject go;
		Vector3 spawnPostion = Vector3.zero;
		Vector3 spawnOffset;
		Vector3 lookAt;
		for (int i = 0; i < added; i++)
		{
			go = Loader.LoadGameObject("Civilians/Civilian" + Random.Range(1, 11) + "_Prefab");
			// The integer range places each civilian at a whole-unit z offset within the
			// footprint.
			spawnOffset = new Vector3((bounds.extents.x + 1) * direction, 0, Random.Range(-Mathf.FloorToInt(bounds.extents.z), Mathf.FloorToInt(bounds.extents.z)));
			spawnPostion = (bounds.center + spawnOffset).SetY(0.1f);
			// Each spawn faces the building's center at ground height.
			lookAt = (bounds.center.SetY(spawnPostion.y) - spawnPostion).normalized;
			go.transform.position = spawnPostion;
			go.transform.LookAt(spawnPostion + lookAt * 10);
		}
		civilians -= added;
		// Each call with civilians left also adds one enemy on the same side, facing the building.
		spawnOffset = new Vector3((bounds.extents.x + 1) * direction, 0, Random.Range(-Mathf.FloorToInt(bounds.extents.z), Mathf.FloorToInt(bounds.extents.z)));
		spawnPostion = (bounds.center + spawnOffset).SetY(0.1f);
		lookAt = (bounds.center.SetY(spawnPostion.y) - spawnPostion).normalized;
		Soldiers.CreateRandomEnemy(spawnPostion, lookAt);
	}
	void SetDestruction()
	{
		// The emitter is created without automatic cleanup because it must keep emitting through
		// the collapse; Die stops it.
		destructionEmitter = Effects.Create("Effects/Misc/BuildingDestructionEmitter_PS", gameObject.transform.position, false);	
		bounds = gameObject.GetComponent<Renderer>().bounds;
		var size = bounds.size;
		destructionEmitter.transform.localScale = new Vector3 (size.x, 1, size.z);
		minY = sourcePosition.y - bounds.size.y;
		state = States.Destruction;
		SetFall();
	}
	/// <summary>
	/// Replaces the base Die with no taggedForDestruction check and no death effect. It relies on
	/// destructionEmitter, which SetDestruction sets before the collapse can reach Die.
	/// </summary>
	public override void Die(PlayerScript aPlayer)
	{
		if (aPlayer != null)
			aPlayer.score += score;
		destructionEmitter.StopInChildren();
		destructionEmitter.AddComponent<DestroyOnParticlesDone>();
		Achievements.UpdateAchievement("DestroyerOfWorlds");
		DestroyDestructible();
	}
	public enum States {
		Idle,
		Shake,
		Destruction
	}
}
