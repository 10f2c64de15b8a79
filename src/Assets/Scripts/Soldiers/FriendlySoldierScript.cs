/*
 * Controls an allied soldier that keeps formation beside the closest player, shoots the closest
 * enemy within range, and is removed when it touches an enemy or sinks into water.
 * InitializeSpecifics picks a free formation slot on the soldier's side of the player, skipping
 * offsets that other friendlies already hold. Each update matches the player's speed, aims and
 * fires, then walks toward the player position plus targetOffset. It walks continuously when the
 * player auto-moves, and through Idle and Move states otherwise.
 */
using UnityEngine;
using System.Collections.Generic;

public class FriendlySoldierScript : SoldierScript {
	
	// DIRECTION AND ROTATION	
	private Vector3 moveDirection;
	private Quaternion lookDirection;
	
	[Header ("Firing")]
	
	// PROJECTILE
	public GameObject projectile;
	public GameObject muzzleFlash;
	public GameObject spawnLocation;
	public AudioSource soundFX;
	
	public float rateOfFire = 0.3f;
	internal float sourceRateOfFire ;
	public float fireRange = 30;
	public float orientationMultiplier = 30;
	
	internal bool fire;
	
	[Header ("Friendly Target")]
	
	// FRIENDLY TARGET
	public GameObject friendlyTarget;
	public float distanceToFriendlyTarget;
	private Vector3 friendlyTargetPreviousPosition;
	
	// OFFSET
	public Vector3 targetOffset = Vector3.zero;
	
	[Header ("Enemy Target")]
	
	// ENEMY TARGET
	public GameObject enemyTarget;
	public float distanceToEnemyTarget;
	
	[Header ("Debug")]
	
	public Vector3 offsetPosition;
	public float distance;
	public Vector3 direction;
	public float friendlyTargetSpeed;
	public float speedPerc;
	
	private float sourceSpeed;
	
	public bool friendlyAutoMoveForward;
	
	private Ray ray;
	private RaycastHit rayCastHit;
	private bool hitResult;
	
	public bool aboveWater;
	
	public bool waterSplashSpawned;
	
	public float floorY;
	
	private LayerMask layerMask = ( 1 << 0 | 1 << 4 );
	
	
	public FriendlySoldierScript () {

	} // FriendlySoldierScript
	
	
	
	protected override void InitializeSpecifics () {

		// TYPE
		type = Soldiers.Types.Friendly;
		
		// LAYER
		transform.gameObject.SetLayerRecursively (Soldiers.layerFriendly);
		
		playerScript = Players.GetClosest (gameObject.transform.position);
		
		friendlyTarget = playerScript.gameObject;
		friendlyTargetPreviousPosition = friendlyTarget.transform.position;
		
		friendlyAutoMoveForward = playerScript.autoMoveForward;
		
		// SPEED
		sourceSpeed = speed;
		
		// FIRING
		sourceRateOfFire = rateOfFire;
		fireRange = Mathf.Max (fireRange, activeRangeZ);

		if (muzzleFlash != null) {
			muzzleFlash = muzzleFlash.Clone ();
			muzzleFlash.transform.ResetToParent (spawnLocation);
		}
		
		// OFFSETS
		List <FriendlySoldierScript> friendliesOnSameSide = Soldiers.GetAllFriendlies ();
		List <Vector3> usedOffsets = new List <Vector3> ();
		// Soldiers left of the player take slots with negative x and the others take positive x;
		// only friendlies already on that side mark slots as used.
		bool onAnOddRow = (gameObject.transform.position.x < friendlyTarget.transform.position.x);
		foreach (FriendlySoldierScript friendly in friendliesOnSameSide) {
			if (onAnOddRow == true && friendly.targetOffset.x < 0) {
				usedOffsets.Add (friendly.targetOffset);
			} else if (onAnOddRow == false && friendly.targetOffset.x > 0) {
				usedOffsets.Add (friendly.targetOffset);
			}
		}
		
		
		// FIND VALID AVAILABLE OFFSETS
		List <Vector3> availableOffsets = new List <Vector3> ();
		Vector3 tmp = Vector3.zero;
		float off = 1.5f;
		
		// Builds 10 slots, two per row in five rows, as x and z offsets from the player. On the
		// right side they are (3, -0.5), (4.5, -1), (3, -2), (4.5, -2.5) and so on down to (4.5,
		// -7); on the left they are mirrored to negative x.
		for (int z = 1; z < 6; z++) {
			tmp.z = (off) - (z * off);
			for (int x = 1; x < 3; x++) {
				tmp.x = onAnOddRow ? -off : off;
				tmp.x += onAnOddRow ? (x * off * -1) : x * off;
				tmp.z -= 0.5f;
				availableOffsets.Add (tmp);
			}
		}
		
		// Takes the first slot that no friendly holds; if all 10 are taken, targetOffset keeps its
		// current value.
		foreach (Vector3 offset in availableOffsets) {
			if (!usedOffsets.Contains (offset)) {
				targetOffset = offset;
				break;
			}
		}
	} // InitializeSpecifics
	

	
	protected override void UpdateSpecific () {

		// playerScript is set during initialization; without it there is no player to follow.
		if (playerScript == null) {
			return;
		}
		
		// DITANCE TO TARGET
		Vector3 targetPosition = friendlyTarget.transform.position.SetY (gameObject.transform.position.y);
		distanceToFriendlyTarget = Vector3.Distance (targetPosition, gameObject.transform.position);
		
		// Faces +z by default, and turns toward the closest enemy only while it is within
		// fireRange, the same distance that gates firing below.
		lookDirection = Quaternion.LookRotation (Vector3.forward);
		
		// DETECT SPEED CHANGE
		friendlyTargetSpeed = Vector3.Distance (friendlyTargetPreviousPosition, targetPosition) / deltaTime;
		
		// ADJUST SPEED BASED ON FRIENDLY
		speed = Mathf.Lerp (speed, Mathf.Max (friendlyTargetSpeed, sourceSpeed), deltaTime);
		// Stored after the speed estimate, which divides the distance moved since the previous
		// update by deltaTime; for example, 0.2 units in 0.02 seconds is 10 units per second.
		// Speed eases toward the larger of that and its starting speed by a deltaTime fraction
		// each update.
		friendlyTargetPreviousPosition = targetPosition;
		
		// GET CLOSEST TARGET
		enemyTarget = Soldiers.GetClosestTarget (gameObject.transform.position);
		
		// UPDATE TARGET POSITION
		if (enemyTarget != null) {
			
			// TARGET POSITION
			targetPosition = enemyTarget.transform.position.SetY (gameObject.transform.position.y);
		
			// DITANCE TO TARGET
			distanceToEnemyTarget = Vector3.Distance (targetPosition, gameObject.transform.position);
			
			// IF IS CLOSE ENOUGH
			if (distanceToEnemyTarget <= fireRange) {
				// DIRECTION
				lookDirection = Quaternion.LookRotation ((targetPosition - gameObject.transform.position).normalized);
			}
			
		} // ENTERED THE TARGET
				
		// ROTATE
		gameObject.transform.rotation = Quaternion.Slerp (gameObject.transform.rotation, lookDirection, 0.9f);
		
		// DO WE NEED FIRE?
		bool canFire = active && (enemyTarget != null) && (distanceToEnemyTarget <= fireRange);
		fire = false;
		if (canFire) {
			rateOfFire -= deltaTime;
			if (rateOfFire <= 0) {
				fire = true;
			}	
		}
		
		// FIRE
		if (fire && projectile != null) {
			
			// RESET RATE OF FIRE
			rateOfFire = sourceRateOfFire;
			
			// SPAWN PROJECTILE
			GameObject projectileInstance = projectile.Clone (Projectiles.parentObject);
			projectileInstance.transform.ResetTo (spawnLocation);
			// Shots are credited to the followed player as their owner.
			projectileInstance.GetComponent <ProjectileScript> ().owner = playerScript;
			
			// PLAY MUZZLE FLASH
			if (muzzleFlash != null) {
				muzzleFlash.PlayInChildren ();
			}
			
			// PLAY SOUND FX
			if (soundFX != null) {
				soundFX.Play ();
			}
			
		}
		
		// CALCULATE OFFSET POSITION
		offsetPosition = (friendlyTarget.transform.position + targetOffset).SetY (transform.position.y);
		
		// CALCULATE DISTANCE
		distance = Vector3.Distance (offsetPosition, gameObject.transform.position);
		
		// CALCULATE MOVE DIRECTION
		direction = (offsetPosition - gameObject.transform.position).normalized;
		
		// DEBUG
		Debug.DrawRay (gameObject.transform.position, direction * distance);
		
		// AUTO FORWARD
		if (playerScript.autoMoveForward) {
			// INTERPOLATE SPEED
			speedPerc = Mathf.Min (1, distance / 0.15f);
			
			// WALK
			gameObject.transform.position += (direction * (speed * speedPerc * deltaTime));
		}
		
		// ON DEMAND MOVE
		else {
		
			// Reached only when the player does not auto-move. With auto-move, the branch above
			// moves every update at a speed scaled by distance over 0.15; for example, 0.06 units
			// from the slot gives 40 percent speed.
			switch (state) {
				
				case States.Idle:
					
					if (animator.isPlaying) {
						animator.Stop ();
						soldier.transform.Reset ();
					}

					if (distance >= 0.15f) {
						state = States.Move;
					}
					
					break;
					
				
				case States.Move:
					
					if (!animator.isPlaying) {
						animator.Play ();
					}
					
					// WALK
					gameObject.transform.position += (direction * (speed * deltaTime));
				
					// IF WE ARE STILL < ACTIVE RANGE WHO CARES WHERE WE ARE
					if (distance < speed * deltaTime) {
						// Stops once the slot is closer than one update's step, for example under
						// 0.1 units at speed 5 and deltaTime 0.02, so it does not step past it.
						state = States.Idle;
					}
					
					break;
								
				case States.Dead:
	
					if (lifeTimeAfterDeath > 0) {
						lifeTimeAfterDeath -= deltaTime;
						if (lifeTimeAfterDeath <= 0) {
							DestroySoldier (false);
						}
					}
	
					break;
			} // STATES
		} // ON MOVE
		
		// RAY TO WATER
		floorY = gameObject.transform.position.y;
		// Casts down from height 1 for 50 units against layers 0 and 4 and treats a layer 4 hit as
		// water; the check below uses this update's result.
		ray = new Ray (gameObject.transform.position.SetY(1), Vector3.down);
		hitResult = Physics.Raycast (ray, out rayCastHit, 50, layerMask);
		
		if (hitResult) {
			floorY = rayCastHit.point.y;
			aboveWater = (rayCastHit.collider.gameObject.layer == 4) ? true : false;
		}
		
		// WATER WALK
		if (aboveWater) {
			if (gameObject.transform.position.y < floorY && !waterSplashSpawned) {
				Effects.Create ("Effects/Misc/WaterSplashSmall_PS", gameObject.transform.position.SetY (floorY + 0.01f));
				Audio.PlaySFX ("Effects/WaterSplash");
				waterSplashSpawned = true;
				// Dropping below the water surface destroys the soldier without rewards, after a
				// single splash.
				DestroySoldier (false);
			}
		}
		
	} // UpdateSpecific
	
	
	void OnCollisionEnter (Collision collision) {
		
		GameObject other = collision.collider.gameObject;
		
		if (other.layer == (int)Enemies.layer) {
			// Touching any object on the enemy layer destroys this soldier with rewards.
			DestroySoldier (true);
		}
		
	} // OnCollisionEnter
		
}
