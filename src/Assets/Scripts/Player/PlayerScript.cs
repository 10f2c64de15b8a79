/*
 * Drives one player vehicle. Awake makes per-player material copies and colliders, snaps the
 * object to the surface below, attaches a platform-specific controller and registers with Players.
 * Each Update reads the controller flags: from Idle a flag picks a MoveState and
 * UpdateMoveDirection sets a target one step away, cancelling the step if a raycast hits something
 * or the target passes maxOffset. Any other state eases toward that target and then returns to
 * Idle, while autoMoveForward pushes the object along its forward axis every frame. Damage removes
 * lives and either starts blinking invincibility or calls Die, which destroys the player and fails
 * the mission.
 */
using UnityEngine;
using System.Collections.Generic;

public class PlayerScript : MonoBehaviour {

	[Header("Input")]
	[SerializeField][ReadOnly] private bool AllowInput;
	/// <summary>
	/// Setting this also resets the attached controller, if there is one, whenever input is
	/// switched on or off.
	/// </summary>
	public bool allowInput {
		get { return AllowInput; }
		set { AllowInput = value; ResetController(); }
	}
	
	/// <summary>
	/// Idle is the only state that accepts a new direction. Every other state is a step being eased
	/// toward targetPosition.
	/// </summary>
	[ReadOnly] public PlayerScript.MoveStates moveState;
	/// <summary>
	/// In XZ, up and down become forward and backward steps. In XY, they become vertical steps,
	/// with gravity off and Z position frozen.
	/// </summary>
	public PlayerScript.MoveDirections moveDirection;
    [Header("Movement")]
    public bool autoMoveForward = true;
	/// <summary>
	/// z is the forward cruising speed. x is also the per-second rate at which verticalBoost
	/// decays.
	/// </summary>
	public Vector3 maxSpeed = new Vector3(18.0f, 18.0f, 10.0f);
    [ReadOnly] public float currentForwardSpeed;
	/// <summary>
	/// Extra z offset added while a MoveForward step runs in auto-move mode. It decays toward zero,
	/// and a step cannot end until it is near zero.
	/// </summary>
	private float verticalBoost;
	public Vector3 stepOffset = new Vector3(4.0f, 4.0f, 4.0f);
	/// <summary>
	/// x and y are checked as plus-or-minus bounds on targetPosition. z is checked only when
	/// autoMoveForward is off.
	/// </summary>
	public Vector3 maxOffset = new Vector3(24.0f, 12.0f, 24.0f);
	private Vector3 currentPosition;
	private Vector3 targetPosition;
	/// <summary>
	/// Used as the time elapsed since the current step began. UpdateMoveDirection resets it to
	/// zero, and sourceLerpSpeed keeps the inspector value, which is the step duration in seconds.
	/// </summary>
	public float lerpSpeed = 0.3f;
	private float sourceLerpSpeed = 0.3f;

    [Header("Firing")]
    public GameObject projectile;
    public GameObject muzzleFlash;
    public GameObject spawnLocation;
    public AudioClip fireSFX;
    private AudioSource fireAudioSource;
	
	[ReadOnly] public int lives = 3;
	public int maxLives = 3;
    [Header("Life & death")]
	public bool invincible;
    public float blinkDuration = 3.0f;
    /// <summary>
    /// Remaining invincibility time. SetBlink(true) loads it from blinkDuration.
    /// </summary>
    private float blinkTimer = 5.0f;
    public float blinkTimeOn = 0.2f;
    public float blinkTimeOff = 0.3f;
	/// <summary>
	/// Countdown for the current visible or hidden phase of the blink.
	/// </summary>
	private float blinkTime;
	private bool blink;
    private bool blinkAnimation;
    public AudioClip hitSFX;
    public GameObject deathEffect;

    [Header("Score & cost")]
    [ReadOnly] public int score;
    [ReadOnly] public int enemiesKilled;
    public int cost = 100;

    [Header("Special attacks")]
    [ReadOnly] public bool specialActive;
	public SpecialAttacks.Types specialAttack;
	[HideInInspector] public List<string> specialAttacks;
	[HideInInspector] public SpecialAttacks.Types activeSpecialAttack;
	[HideInInspector] public int specialAttackAmount;
    
	/// <summary>
	/// Layers 0 and 4. Update treats a ground hit on layer 4 as water.
	/// </summary>
	private LayerMask layerMask = 1 << 4 | 1 << 0;
	private Ray ray = new Ray();
	private RaycastHit rayCastHit = new RaycastHit();
	private bool hitResult;
	private bool aboveWater;
	private bool waterSplashSpawned;
	private float floorY;
	
	private Rigidbody rigidBody;
	private MeshRenderer[] meshRenderers;
	private List<Collider> colliders;
    private PlayerController controller;
	
	private float deltaTime;
	private bool destroyed;
	
	/// <summary>
	/// Caches material copies keyed by user name plus material name, so a source material shared by
	/// several renderers is copied once.
	/// </summary>
	private Dictionary<string, Material> materialHolder;
	
	private void Awake () {
		
		// A disabled component skips all setup, including parenting and registration.
		if(!enabled) return;
		
		gameObject.transform.parent = Players.parentObject.transform;
		// The number is taken before Register adds this player, so the first player gets the name
		// Player1.
		gameObject.name = "Player" + (Players.allPlayers.Count + 1);
		gameObject.tag = "Damageable";
        gameObject.SetLayerRecursively((int)Players.layer);
		
		rigidBody = gameObject.AddComponent<Rigidbody>();
		rigidBody.freezeRotation = true;
		
		if(moveDirection == MoveDirections.XY) {
			rigidBody.useGravity = false;
			rigidBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		}
		
		materialHolder = new Dictionary<string, Material>();
		meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
        colliders = new List<Collider>();
        // Only enabled renderers get a collider, which is created as a box if missing, and private
        // material copies. Blinking later toggles just these renderers.
        foreach (var meshRenderer in meshRenderers) {
            if (meshRenderer.enabled) {
                if (meshRenderer.GetComponent<Collider>() == null)
                    colliders.Add(meshRenderer.gameObject.AddComponent<BoxCollider>()); // Create box collider if MeshRenderer has none
                else
                    colliders.Add(meshRenderer.GetComponent<Collider>());
                meshRenderer.sharedMaterials = InstantiateMaterials(meshRenderer.sharedMaterials);
                foreach (var mat in meshRenderer.sharedMaterials) Ambient.currentAmbientData.StoreStandardMaterial(mat);
            }
        }
		
		if(muzzleFlash != null) {
			// The clone is parented to spawnLocation and replaces the prefab reference, so each
			// shot replays the same instance.
			muzzleFlash = muzzleFlash.Clone();
			muzzleFlash.transform.ResetToParent(spawnLocation);
		}
        if (fireSFX != null) {
            // Makes sure spawnLocation has a RandomAudioClip whose only clip is fireSFX, and keeps
            // its audio source for playback on each shot.
            RandomAudioClip audioClip = spawnLocation.GetComponent<RandomAudioClip>();
            if (audioClip == null) audioClip = spawnLocation.AddComponent<RandomAudioClip>();
            audioClip.audioClips = new AudioClip[] { fireSFX };
            fireAudioSource = spawnLocation.GetComponent<RandomAudioClip>().audioSource;
        }
		
		// Casts from height 100 down 110 units to land on the first ground or water surface, then
		// pins x to -2. targetPosition starts here so the first Idle frame keeps that x.
		ray = new Ray(gameObject.transform.position.SetY(100.0f), Vector3.down);
		hitResult = Physics.Raycast(ray, out rayCastHit, 110.0f, (int)layerMask);
		gameObject.transform.position = rayCastHit.point;
		gameObject.transform.position = gameObject.transform.position.SetX(-2.0f);
		targetPosition = gameObject.transform.position;
		
		string controllerType = Game.platform.isMobile ? "Touch" : "Desktop";
		// The type name is TouchController or DesktopController, resolved by name and added as a
		// component.
		controller = gameObject.AddComponent(System.Type.GetType(controllerType + "Controller")) as PlayerController;
		
		sourceLerpSpeed = lerpSpeed;
		
		specialAttacks = new List<string>();
		// Starts the special-attack stack with the inspector value. None adds nothing.
		AddSpecialAttack(specialAttack);
		score = User.progress.score;
        // resetLives is consumed once, so later scene loads keep the saved lives count.
        if (User.progress.resetLives) {
            User.progress.lives = maxLives;
            User.progress.resetLives = false; // Only applies on startup
        }
		lives = User.progress.lives;
		// A saved count of zero is treated as a fresh start at maxLives.
		if (lives == 0) lives = maxLives;

		Players.Register(this);
	}
	
	private Material[] InstantiateMaterials (Material[] aSourceMaterials) {
		
		Material[] materials = new Material[aSourceMaterials.Length];
		string materialName = string.Empty;
		Material material;
		
		int counter = -1;
		foreach(var sourceMaterial in aSourceMaterials) {
			
			materialName = User.details.name + sourceMaterial.name;
			
			if(materialHolder.ContainsKey(materialName)) {
				material = materialHolder[materialName];
			}
			else {
				material = Material.Instantiate(sourceMaterial);
				material.name = materialName;
				materialHolder[materialName] = material;
			}
			
			counter++;
			materials[counter] = material;
		}
		
		return materials;
	}

	private void Update () {
		
		if(destroyed) return;
		
		// Evaluated before the pause check, so pausing also disables the controller.
		controller.enabled = allowInput && !Game.state.paused && Mission.active;
		if(Game.state.paused) return;
		
		deltaTime = Time.deltaTime;
		
		// If the downward cast misses, floorY stays at the current height and aboveWater keeps its
		// previous value.
		floorY = gameObject.transform.position.y;
		// The cast starts at y=1, so surfaces higher than that are not found.
		ray = new Ray(gameObject.transform.position.SetY(1.0f), Vector3.down);
		hitResult = Physics.Raycast(ray, out rayCastHit, 50.0f, (int)layerMask);
		if(hitResult) {
			floorY = rayCastHit.point.y;
			aboveWater = rayCastHit.collider.gameObject.layer == 4 ? true : false;
		}

        if (!Mission.active) {
            // Once the mission ends, speed drops by 10 percent a frame and snaps to zero below
            // 0.01. For example, 10 becomes 9, then 8.1, and so on.
            currentForwardSpeed *= 0.9f;
            if (currentForwardSpeed <= 0.01f) currentForwardSpeed = 0.0f;
        }
        else
            currentForwardSpeed = maxSpeed.z;
		
		if(moveDirection == MoveDirections.XY) {
			rigidBody.useGravity = false;
			rigidBody.constraints = RigidbodyConstraints.FreezeRotation | RigidbodyConstraints.FreezePositionZ;
		}
		
		switch(moveState) {
			
			case MoveStates.Idle:
			
				// The flags are checked in a fixed order, each one overwriting moveState. If
				// several are set, the last one wins, but each plays its own sound.
				if(controller.up) {
					Audio.PlaySFX("Effects/Whoosh1");
					moveState = moveDirection == MoveDirections.XZ ? MoveStates.MoveForward : MoveStates.MoveUp;
				}
                if(controller.down) {
					Audio.PlaySFX("Effects/Whoosh2");
					moveState = moveDirection == MoveDirections.XZ ? MoveStates.MoveBackward : MoveStates.MoveDown;
					
				}
                if(controller.left) {
					Audio.PlaySFX("Effects/Whoosh3");
					moveState = MoveStates.MoveLeft;
				}
                if(controller.right) {
					Audio.PlaySFX("Effects/Whoosh4");
					moveState = MoveStates.MoveRight;
				}
                if(moveState != PlayerScript.MoveStates.Idle)
                    UpdateMoveDirection();
                else
                    gameObject.transform.position = gameObject.transform.position.SetX(targetPosition.x);
				break;
			
			default:
                var pos = targetPosition;
                if (autoMoveForward) {
                    // Player continually moves up the z-axis
                    pos = gameObject.transform.position;
                    pos.x = targetPosition.x;
                    if (moveDirection == MoveDirections.XY) pos.y = targetPosition.y;
                    if (moveDirection == MoveDirections.XZ) {
                        // With maxSpeed.x 18 at 60 fps, the boost loses about 29 percent per
                        // frame.
                        verticalBoost = Mathf.Lerp(verticalBoost, 0.0f, Mathf.Min(1.0f, maxSpeed.x * deltaTime));
                        // A forward step adds the boost to z. A backward step instead cuts speed
                        // to one sixth of maxSpeed.z, for example 10 becomes about 1.67, and this
                        // holds every frame the state lasts.
                        if (moveState == MoveStates.MoveForward)
                            pos.z += verticalBoost;
                        else if (moveState == MoveStates.MoveBackward)
                            currentForwardSpeed = maxSpeed.z * (1.0f / 6.0f);
                    } else
                        verticalBoost = 0.0f;
                }
				
				lerpSpeed += deltaTime;
				// The factor rises from 0 to 1 over sourceLerpSpeed seconds. With sine easing and
				// a 0.3 s step, t is about 0.71 after 0.15 s.
				float t = Mathf.Min(1.0f, lerpSpeed / sourceLerpSpeed);
                t = Mathf.Sin(t * Mathf.PI * 0.5f); // Nice ease out effect
				// The lerp starts from the current position each frame, so the object closes in
				// quickly and lands exactly on pos once t reaches 1.
				gameObject.transform.position = Vector3.Lerp(gameObject.transform.position, pos, t);
				// A step ends only when easing is done and the boost has decayed. The large
				// negative backward boost of -800 with stepOffset.z 4 takes about 34 frames at 60
				// fps to fall under 0.01.
				if(t == 1.0f && Mathf.Abs(verticalBoost) <= 0.01f) {
					gameObject.transform.position = pos;
					verticalBoost = 0.0f;
					moveState = MoveStates.Idle;
				}
				break;
		}

        // Forward travel is applied in every state, after the step easing.
        if (autoMoveForward)
            gameObject.transform.position += gameObject.transform.forward * (currentForwardSpeed * deltaTime);
		
		if(controller.fire && projectile != null) {
			var newProjectile = projectile.Clone(Projectiles.parentObject);
			newProjectile.transform.position = spawnLocation.transform.position;
			// The owner is passed to Damage.Object when the projectile hits, and Damage ignores
			// hits whose source is the player itself.
			newProjectile.GetComponent<ProjectileScript>().owner = this;
			if(muzzleFlash != null) muzzleFlash.PlayInChildren();
			if(fireAudioSource != null) fireAudioSource.Play();
		}
		if(controller.special && !specialActive) {
            ActivateSpecialAttack();
		}
		
		// Blinking is advanced only while invincibility from a hit is running.
		if(invincible && blinkAnimation) UpdateBlink();

        if (aboveWater) {
            // The splash plays once, when the player first sinks below the water surface.
            if (gameObject.transform.position.y < floorY && !waterSplashSpawned) {
                Effects.Create("Effects/Misc/WaterSplashSmall_PS", gameObject.transform.position.SetY(floorY + 0.01f));
                Audio.PlaySFX("Effects/WaterSplash");
                waterSplashSpawned = true;
            }
        }
        if (aboveWater) {
            // Falling two units below the water surface kills the player, with no killer credited.
            if (gameObject.transform.position.y <= floorY - 2.0f)
                Die(null);
        }
	}
	
	/// <summary>
	/// Sets targetPosition for the state just chosen in Update and checks the step. A hit on layer
	/// 0 or 17 within one step, or a target past maxOffset, cancels the step back to Idle.
	/// </summary>
	private void UpdateMoveDirection () {
		
		currentPosition = gameObject.transform.position;
		
		float offset = 0;
		Ray raycast = new Ray();
        // The cast starts slightly above the player and one frame of forward travel ahead, so it
        // checks from where the player is about to be.
        raycast.origin = gameObject.transform.position + new Vector3(0.0f, 0.01f, currentForwardSpeed * deltaTime);
		RaycastHit hitInfo = new RaycastHit();
		LayerMask hitLayerMask = 1 << 0 | 1 << 17; // Default + Destructible
		bool outOfRange = false;
		
		switch(moveState) {
			
			case MoveStates.MoveLeft:
				targetPosition = currentPosition - gameObject.transform.right * stepOffset.x;
				raycast.direction = -gameObject.transform.right;
				offset = stepOffset.x;
				// With stepOffset.x 4 and maxOffset.x 24, starting at x=-2 the reachable positions
				// run from -22 to 22. A step to 26 or -26 is cancelled.
				if(targetPosition.x <= -maxOffset.x) outOfRange = true;
				break;
			
			case MoveStates.MoveRight:
				targetPosition = currentPosition + gameObject.transform.right * stepOffset.x;
				raycast.direction = gameObject.transform.right;
				offset = stepOffset.x;
				if(targetPosition.x >= maxOffset.x) outOfRange = true;
				break;
			
			case MoveStates.MoveUp:
				targetPosition = currentPosition + Vector3.up * stepOffset.y;
				raycast.direction = Vector3.up;
				offset = stepOffset.y;
				if(targetPosition.y >= maxOffset.y) outOfRange = true;
				break;
			
			case MoveStates.MoveDown:
				targetPosition = currentPosition + Vector3.down * stepOffset.y;
				raycast.direction = Vector3.down;
				offset = stepOffset.y;
				if(targetPosition.y <= -maxOffset.y) outOfRange = true;
				break;
			
			case MoveStates.MoveForward:
                if (!autoMoveForward)
                    targetPosition = currentPosition + gameObject.transform.forward * stepOffset.z;
                else
                    verticalBoost = stepOffset.z;
				raycast.direction = gameObject.transform.forward;
				offset = stepOffset.z;
                if (targetPosition.z >= maxOffset.z && !autoMoveForward) outOfRange = true;
				break;
			
			case MoveStates.MoveBackward:
                if (!autoMoveForward)
                    targetPosition = currentPosition - gameObject.transform.forward * stepOffset.z;
                else
                    verticalBoost = -stepOffset.z * 200;
				raycast.direction = -gameObject.transform.forward;
				offset = stepOffset.z;
                if (targetPosition.z <= -maxOffset.z && !autoMoveForward) outOfRange = true;
				break;
		}
		
		bool hit = Physics.Raycast(raycast, out hitInfo, offset, hitLayerMask);
		if(hit || outOfRange) {
			targetPosition = currentPosition;
			moveState = MoveStates.Idle;
		}
		
		// The easing timer restarts even when the step was cancelled.
		lerpSpeed = 0.0f;
		
		Debug.DrawRay(raycast.origin, raycast.direction * offset, Color.red, 1.0f, true);
	}
	
	private void ResetController () {
		if(controller != null) controller.Reset();
	}
	
	private void OnCollisionEnter (Collision collision) {
        var collisionObject = collision.collider.gameObject;

		// With auto-move on, a building kills only on a head-on hit: the contact lies ahead in
		// local space and its normal is within about 26 degrees of world back. Side hits do
		// nothing.
		if(autoMoveForward && collisionObject.layer == (int)Destructibles.layerBuildings) {
			// Check hit from front
			Vector3 relativePoint = gameObject.transform.InverseTransformPoint(collision.contacts[0].point);
			float dot = Vector3.Dot(Vector3.forward, collision.contacts[0].normal);
			if(relativePoint.z > 0.0f && dot < -0.9f) {
				Die(null);
			}
		}
		else {
			// Other collisions cost a life when the object is on the enemy layer, or is a
			// destructible whose top-level Damageable parent is flagged to hurt the player.
			bool takeDamage = collisionObject.layer == (int)Enemies.layer || CheckDestructibleDamage(collisionObject);

            if (takeDamage)
			    this.Damage();
		}
		
		// Stop unwanted bouncing
		rigidBody.velocity = Vector3.zero;
	}
	
	private bool CheckDestructibleDamage (GameObject aCollisionObject) {
		
		if(aCollisionObject.layer != (int)Destructibles.layerDestructibles) return false;
		
		aCollisionObject = Utils.FindTopParentWithTag(aCollisionObject, "Damageable");
		DestructibleScript destructible = aCollisionObject.GetComponent<DestructibleScript>();
		return destructible.damagePlayerOnCollision;
	}
	
	/// <summary>
	/// Records the type, then for a known type adds and initializes the matching component, pops
	/// the stack and plays a sound. None does nothing more.
	/// </summary>
	public void ActivateSpecialAttack () {
        activeSpecialAttack = specialAttack;
        switch (specialAttack) {
            case SpecialAttacks.Types.ArtilleryStrike: gameObject.AddComponent<ArtilleryStrike>().Initialize(this); RemoveSpecialAttack(); Audio.PlaySFX("Interface/VehicleExit"); break;
            case SpecialAttacks.Types.AirStrike: gameObject.AddComponent<AirStrike>().Initialize(this); RemoveSpecialAttack(); Audio.PlaySFX("Interface/VehicleExit"); break;
            case SpecialAttacks.Types.Troops: gameObject.AddComponent<Troops>().Initialize(this); RemoveSpecialAttack(); Audio.PlaySFX("Interface/VehicleExit"); break;
            case SpecialAttacks.Types.Bomb: gameObject.AddComponent<Bomb>().Initialize(this); RemoveSpecialAttack(); Audio.PlaySFX("Interface/VehicleExit"); break;
			case SpecialAttacks.Types.Shield: gameObject.AddComponent<Shield>().Initialize(this); RemoveSpecialAttack(); Audio.PlaySFX("Interface/VehicleExit"); break;
        }
	}
	
	public void AddSpecialAttack (SpecialAttacks.Types aType) {
        if (aType == SpecialAttacks.Types.None) return;
		// New attacks go on the front, so the newest is the one used next. For example, [Bomb]
		// plus Shield gives [Shield, Bomb], and after Shield is used, Bomb becomes active.
		specialAttacks.Insert(0, aType.ToString());
		specialAttack = (SpecialAttacks.Types)System.Enum.Parse(typeof(SpecialAttacks.Types), specialAttacks[0].ToString());
	}
	
	private void RemoveSpecialAttack () {
        if (specialAttacks.Count > 0) specialAttacks.RemoveAt(0);
        // An empty stack leaves specialAttack as None, so the next activation does nothing.
        if (specialAttacks.Count == 0)
        {
            specialAttack = SpecialAttacks.Types.None;
        }
        else
        {
            specialAttack = (SpecialAttacks.Types)System.Enum.Parse(typeof(SpecialAttacks.Types), specialAttacks[0].ToString());
        }
	}
	
	public void Damage() {
		Damage(null);
	}
	
	public void Damage(PlayerScript aPlayer) {
        Damage(aPlayer, 1);
	}

    public void Damage(PlayerScript aPlayer, int aDamage)
    {
		// Hits while invincible, and hits credited to this player itself, are ignored.
		if(invincible || aPlayer == this) return;
		
        lives--;

        // Each hit that gets through removes one life and notifies the interface.
        InterfaceScript.instance.PlayerDamaged();
		if(lives <= 0) {
			// The attacker, if any, receives this player's score in Die.
			Die(aPlayer);
		}
		else {
			SetBlink(true);
			if(hitSFX != null) Audio.PlaySFX(hitSFX);
		}
	}
	
	public void SetBlink (bool aState) {
		invincible = aState;
        blink = !aState;
        blinkAnimation = aState;
        if (aState) {
            blinkTimer = blinkDuration;
			blinkTime = blinkTimeOff; // We reverse the two as we later check for the "not blink" state
        }
        else {
            blinkTimer = 0.0f;
			blinkTime = 0.0f;
			// Turning blinking off restores the player layer on every collider and makes renderers
			// and emission visible again, because blink becomes true.
			foreach(var collider in colliders) collider.gameObject.layer = (int)Players.layer;
			foreach(var meshRenderer in meshRenderers) meshRenderer.enabled = blink;
			gameObject.SetEmissionInChildren(blink);
        }
	}
	
	/// <summary>
	/// Alternates hidden phases of blinkTimeOff with visible phases of blinkTimeOn. With the
	/// defaults that is a 0.5 s cycle, repeated for 3 s, after which SetBlink(false) leaves the
	/// player visible.
	/// </summary>
	private void UpdateBlink () {
		blinkTimer = Mathf.Max(0.0f, blinkTimer - deltaTime);
		blinkTime = Mathf.Max(0.0f, blinkTime - deltaTime);
		if(blinkTime == 0.0f && !blink) {
			blinkTime = blinkTimeOn;
			blink = true;
		}
		else if(blinkTime == 0.0f && blink) {
			blinkTime = blinkTimeOff;
			blink = false;
		}
		if(blinkTimer == 0.0f) SetBlink(false);
		foreach(var meshRenderer in meshRenderers) meshRenderer.enabled = blink;
		gameObject.SetEmissionInChildren(blink);
	}
	
	private void Die (PlayerScript aPlayer) {
		// The guard stops repeated deaths, for example from several collisions in one frame, since
		// Destroy takes effect only later in the frame.
		if(destroyed) return;
		if(aPlayer != null) aPlayer.score += score;
		if(deathEffect != null) {
			deathEffect = deathEffect.Clone(Effects.parentObject);
			deathEffect.AddComponent<DestroyOnParticlesDone>();
			deathEffect.transform.position = gameObject.transform.position;
            Cameras.AddShake(2.0f);
		}
        DestroyPlayer();
		destroyed = true;
        // Reports the game over to analytics and marks the mission as failed.
        BELBERIAAnalytics.GameOver();
		Mission.Failed();
    }

    public void DestroyPlayer()
    {
        // Deregistering first keeps Players queries from returning an object that is being
        // destroyed.
        Players.DeRegister(this);
        Destroy(gameObject);
    }

	public enum MoveStates {
		Idle, MoveLeft, MoveRight, MoveUp, MoveDown, MoveForward, MoveBackward
	};
    public enum MoveDirections
    {
        XZ, XY
    };
}
