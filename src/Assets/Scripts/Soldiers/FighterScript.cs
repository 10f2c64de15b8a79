/*
 * Controls an enemy soldier that faces and shoots at the closest target within fireRange. It
 * advances along +z while a player is within activeRangeZ. Each update first aims and counts down
 * the fire timer, spawning a projectile owned by playerScript when the timer expires, then runs
 * the Idle, Move and Dead movement states. Being hit by something on the player layer kills it
 * with a knockback, and a later player contact on the corpse can remove it.
 */
using UnityEngine;

public class FighterScript : SoldierScript {
	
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
	
	[Header ("Enemy Target")]
	
	// ENEMY TARGET
	public GameObject enemyTarget;
	public float distanceToEnemyTarget;
	private Vector3 targetPosition;
	
	
	
	public FighterScript () {

	} // FighterScript
	
	
	
	protected override void InitializeSpecifics () {
		
		// DIRECTION
		moveDirection = -Vector3.forward;
	
		// TYPE
		type = Soldiers.Types.Fighter;
		
		// LAYER
		transform.gameObject.SetLayerRecursively (Soldiers.layerEnemy);
		
		// FIRING
		sourceRateOfFire = rateOfFire;
		// Firing range is never shorter than the activation range; for example, fireRange 30 with
		// activeRangeZ 40 becomes 40.
		fireRange = Mathf.Max (fireRange, activeRangeZ);
		
		if (muzzleFlash != null) {
			muzzleFlash = muzzleFlash.Clone ();
			// The muzzle flash is cloned and attached under spawnLocation, so the field then
			// refers to this soldier's own instance.
			muzzleFlash.transform.ResetToParent (spawnLocation);
		}
		
	} // InitializeSpecifics
	

	
	protected override void UpdateSpecific () {

		// ROTATION
		lookDirection = Quaternion.LookRotation (-Vector3.forward);
		
		// GET CLOSEST TARGET
		enemyTarget = Soldiers.GetClosestTarget (gameObject.transform.position, false);
		
		// UPDATE TARGET POSITION
		if (enemyTarget != null) {
			
			// TARGET POSITION
			targetPosition = enemyTarget.transform.position.SetY (gameObject.transform.position.y);
		
			// DITANCE TO TARGET
			distanceToEnemyTarget = Vector3.Distance (targetPosition, gameObject.transform.position);
			
			// DIRECTION
			lookDirection = Quaternion.LookRotation ((targetPosition - gameObject.transform.position).normalized);
			
		} // ENTERED THE TARGET
				
		// ROTATE
		gameObject.transform.rotation = Quaternion.Slerp (gameObject.transform.rotation, lookDirection, 0.9f);
		
		// DO WE NEED FIRE?
		bool canFire = active && (enemyTarget != null) && (distanceToEnemyTarget <= fireRange);
		fire = false;
		if (canFire) {
			// The timer only runs down while firing is possible and is reset only after a shot, so
			// a partial countdown carries over when a target is lost. With rateOfFire 0.3, a
			// steady target is shot about every 0.3 seconds.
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
			// Projectiles carry playerScript as their owner.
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
		
		switch (state) {
			
			case States.Idle:
				
				if (animator.isPlaying) {
					animator.Stop ();
					// Stopping the animation also resets the soldier object's transform.
					soldier.transform.Reset ();
				}

				if (Players.IsPlayerInRange (this.transform.position, activeRangeZ)) {
					state = States.Move;
				}
				
				break;
				
			
			case States.Move:
				
				if (!animator.isPlaying) {
					animator.Play ();
				}
				
				// WALK
				gameObject.transform.position -= (moveDirection * (speed * deltaTime));
			
				// IF WE ARE STILL < ACTIVE RANGE WHO CARES WHERE WE ARE
				if (!Players.IsPlayerInRange (this.transform.position, activeRangeZ)) {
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
		
	} // UpdateSpecific
	
	
	void OnCollisionEnter (Collision collision) {
		
		GameObject other = collision.collider.gameObject;
		// The collider's top Damageable parent supplies a PlayerScript when there is one. Its
		// forward speed scales the blood effect and the knockback, and is 0 otherwise.
		GameObject otherBase = other.FindTopParentWithTag ("Damageable");
		PlayerScript otherPlayerScript = otherBase.GetComponent <PlayerScript> ();
		float otherSpeed = otherPlayerScript != null ? otherPlayerScript.currentForwardSpeed : 0;
		
		Vector3 hitDirection = gameObject.transform.position.SetY (0) - otherBase.transform.position.SetY (0);
		hitDirection = hitDirection.normalized;
		
		// TUNNEL RUNNER
		if (other.layer == (int)Players.layer && lives > 0) {						// DYNAMIC: DESTROY
			
			// STOP ANIMATING IMMEDIATELY
			Destroy (animator);
			
			if (Settings.gameSpecifics.gore) {
				GameObject hitEffectInstance = Effects.Create ("Effects/Misc/BloodRunOver_PS", gameObject.transform.position.SetY (0.01f));
				ParticleSystem hitEffectParticle = hitEffectInstance.GetComponentInChildren <ParticleSystem> ();
				hitEffectParticle.startSpeed *= otherSpeed;
				hitEffectInstance.transform.LookAt (hitEffectInstance.transform.position + (hitDirection * 100));
				hitEffectInstance.transform.parent = Effects.parentObject.transform;
			}
			
			// POSITION
			gameObject.transform.position += collision.contacts [0].normal * 1.5f;
			
			// PHYSICS						
			rigidBody.freezeRotation = false;
			rigidBody.AddForce (hitDirection.SetY (0.8f).normalized * (200 * otherSpeed));
			
			// SFX
			Audio.PlaySFX ("Effects/Whoosh" + Random.Range (1,5));
			
			// GAMEPLAY STUFF
			lives = 0;
			// Clearing fire and setting Dead leaves the body to the physics push above; it is not
			// destroyed here.
			fire = false;
			otherSpeed = 0;
			
			// STATE
			meshRenderer.sharedMaterial = sourceMaterial;
			state = States.Dead;
			
			// HOOK TO PLAYERS
			if (otherPlayerScript != null) {
				otherPlayerScript.score += score;
			}
			
			// ACHIEVEMENT
			if (otherPlayerScript != null) {
				Achievements.UpdateAchievement ("HitNRun");
			}
		} 

		// ALREADY DEAD
		else if (this.state == States.Dead) {
			float speed = rigidBody.velocity.magnitude;
			// A dead body moving at 5 units per second or more gets a bump effect and sound when
			// gore is on. Otherwise, a contact from a player removes it with rewards through
			// DestroySoldier.
			if (speed >= 5 && Settings.gameSpecifics.gore) {
				Effects.Create("Effects/Misc/BloodBump_PS", collision.contacts [0].point.SetY (0.01f));
				Audio.PlaySFX("Effects/ObjectBounce" + Random.Range(1, 5));
			} else if (otherPlayerScript != null) {
				DestroySoldier();
			}
		}
	} // OnCollisionEnter
	
}
