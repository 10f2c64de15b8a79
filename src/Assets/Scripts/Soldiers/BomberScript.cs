/*
 * Drives a walking enemy that heads along its spawn facing and bounces off obstacles. It then
 * counts down to a charge and explodes, or sinks and floats if it walks out over water.
 * UpdateSpecific runs a sub-state machine each frame, then probes the floor with a ray whose
 * results the Walking state uses on the next frame. A collision with a player's layer runs it over
 * and explodes it, and Damage lowers lives and explodes it at zero. Every removal path ends in
 * DestroySoldier, which deregisters the bomber before destroying its object.
 */
using UnityEngine;

public class BomberScript : SoldierScript {
		
	// SUB STATES OF THE SOLDIER
	public enum SubStates {
		Inactive,
		Idle,
		Walking,
		Floating,
		Attacking,
		Dead
	};
	
	// CURRENT MOVE DIRECTION
	private Vector3 direction = Vector3.zero;
	
	// CUSTOM LAYER MASK
	private LayerMask layerMask = ( 1 << 0 | 1 << 4 );
	
	// TIMER
	private float timer;
	
	// RAY
	private Ray ray;
	private RaycastHit rayCastHit;
	private bool hitResult;
	
	private bool aboveWater;
	
	private bool waterSplashSpawned;
	
	private float floorY;
	
	// CURRENT STATE
	public SubStates subState = SubStates.Idle;
	
	// TIMES
	public float timeUntilCharge = 1.5f;
	public float timeUntilDetonation = 1.0f;
	/// <summary>
	/// Copy of the inspector detonation time taken at initialization, used as the denominator when
	/// Attacking turns the remaining time into progress.
	/// </summary>
	private float sourceTimeUntilDetonation = 1.0f;
	
	// EXPLOSION VFX TO USE
	public GameObject explosion;
	
	
	public BomberScript () {
		
	} // BomberScript
	
	
	protected override void InitializeSpecifics () {
		
		type = Soldiers.Types.Psychic;
			
		// SET LAYER
		transform.gameObject.SetLayerRecursively (Soldiers.layerEnemy);
		
		// SET STATE
		state = States.Move;
		subState = SubStates.Walking;
		
		// SET CURRENT MOVE DIRECTION
		direction = this.gameObject.transform.forward;
		
		// BACKUP TIMES
		sourceTimeUntilDetonation = timeUntilDetonation;
	
	} // InitializeSpecifics
	
	
	protected override void UpdateSpecific () {
		
		// DELTA TIME
		deltaTime = Time.deltaTime;
		
		// HIT DURATION
		if (hitDuration > 0) {
			hitDuration = Mathf.Max (0, hitDuration - Time.deltaTime);
		}
		// Restores the normal material once the hit flash set by Damage has counted down to zero.
		if (hitDuration == 0 && meshRenderer.sharedMaterial != sourceMaterial) {
			meshRenderer.sharedMaterial = sourceMaterial;
		}
		
		// SOME CHECKS
		if (Game.state.paused || !Mission.active || state == States.Dead) {
			return;
		}
		timer += deltaTime;
		
		// SUB STATES
		switch (subState) {
		
			case SubStates.Inactive:
				break;
				
			case SubStates.Idle:
				if (subState != SubStates.Floating) {
					subState = SubStates.Walking;
				}
				break;
			
			case SubStates.Walking:
				
				// LOOK DIRECTION
				Quaternion lookDirection = Quaternion.LookRotation (direction);
				gameObject.transform.rotation = Quaternion.Slerp (gameObject.transform.rotation, lookDirection, speed * deltaTime);
				
				// WALK
				gameObject.transform.position += direction * speed * deltaTime;
				
				// WATER WALK
				if (aboveWater) {
					
					// Uses floorY and aboveWater from the ray at the end of the previous update.
					// Once the bomber drops below the water surface, it loses its animation and
					// gravity, is pinned half a unit under the surface and switches to Floating.
					// waterSplashSpawned limits this to one splash.
					if (gameObject.transform.position.y < floorY && !waterSplashSpawned) {
						Destroy (animator);
						
						// TURN OFF GRAVITY
						rigidBody.useGravity = false;
						rigidBody.velocity = Vector3.zero;
						
						// POSITION
						gameObject.transform.position = gameObject.transform.position.SetY (floorY - 0.5f);
						Effects.Create ("Effects/Misc/WaterSplashSmall_PS", gameObject.transform.position.SetY (floorY + 0.01f));
						
						Audio.PlaySFX ("Effects/WaterSplash");
						
						waterSplashSpawned = true;
						
						subState = SubStates.Floating;
					}
				}
				
				// OTHER CHECKS
				timeUntilCharge -= deltaTime;
				// timeUntilCharge only counts down while Walking, so with the default 1.5 the
				// detonation countdown starts after 1.5 seconds of walking.
				if (timeUntilCharge <= 0) {
					subState = SubStates.Attacking;
				}
				
				break;
			
			case SubStates.Attacking:

				timeUntilDetonation -= deltaTime;
				
				// Progress runs from 0 to 1 over the detonation time. With a source of 1.0 and
				// 0.25 left, interpTime is 0.75 and each animation plays at 8.5 times speed. Once
				// the time reaches zero or below, Min clamps the value to exactly 1 and Explode
				// runs.
				float interpTime = Mathf.Min (1, 1 - (timeUntilDetonation / sourceTimeUntilDetonation));
				
				foreach(AnimationState state in animator) {
					state.speed = 1 + (10 * interpTime);
				}
				
				if (interpTime == 1f) {
					Explode ();
				}
				
				break;
			
			case SubStates.Floating:
				// Bobs up and down by adding a cosine of the running timer each frame, so the
				// offset per frame is at most 0.0003 units.
				gameObject.transform.position +=  Vector3.up * Mathf.Cos (timer) * 0.0003f;
				break;
			
			case SubStates.Dead:
				
				if (lifeTimeAfterDeath > 0) {
					lifeTimeAfterDeath -= deltaTime;
					if (lifeTimeAfterDeath <= 0) {
						DestroySoldier (false);
					}
				}
				
				break;
				
			default:
				break;
		} // SUB STATES
		
		// RAY TO WATER
		floorY = gameObject.transform.position.y;
		// Casts down from height 1 for up to 50 units against layers 0 and 4. A hit on layer 4
		// marks the bomber as above water, and a miss leaves aboveWater unchanged.
		ray = new Ray (gameObject.transform.position.SetY(1), Vector3.down);
		hitResult = Physics.Raycast (ray, out rayCastHit, 50, layerMask);
		
		if (hitResult) {
			floorY = rayCastHit.point.y;
			aboveWater = (rayCastHit.collider.gameObject.layer == 4) ? true : false;
		}
		
		// MAX LIFE TIME
		if (lifeTime > 0) {
		
			lifeTime -= deltaTime;
			
			if (lifeTime < 0) {
				DestroySoldier (false);
			}
		}
		
		// DESTROY IF BEHIND THE PLAYER
		float dz = gameObject.transform.position.z - Players.GetClosest (gameObject.transform.position).transform.position.z;
		// Removes the bomber without rewards when it is 15 or more units behind the closest player
		// on z, for example at z 10 with the player at z 25, or when it falls below y -5.
		if (dz <= -15 || gameObject.transform.position.y < - 5) {
			DestroySoldier (false);
		}
		
	} // UpdateSpecific
	
	
	
	private void OnCollisionEnter (Collision collision) {

		GameObject other = collision.collider.gameObject;
		// Finds the top parent tagged Damageable. A PlayerScript there supplies the forward speed
		// that scales the run-over effects; any other collider counts as speed 0.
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
			// Knocks the body away from the player, tilted upward by the 0.8 Y component before
			// normalizing, with a force of 200 times the player's forward speed.
			rigidBody.AddForce (hitDirection.SetY (0.8f).normalized * (200 * otherSpeed));
			
			// SFX
			Audio.PlaySFX ("Effects/Whoosh" + Random.Range (1,5));
			
			// GAMEPLAY STUFF
			lives = 0;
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
			
			Explode ();
		}
		
		else if (subState == SubStates.Walking) {
			// Any other contact while Walking bounces the walk direction off the contact normal,
			// flattened to the ground plane.
			direction = Vector3.Reflect (direction, collision.contacts [0].normal).SetY (0).normalized;
		}
		
	} // OnCollisionEnter
	
	
	
	
	
	
	private void Explode () {
		
		if (explosion != null) {
			explosion = explosion.Clone (Effects.parentObject);
			explosion.AddComponent <DestroyOnParticlesDone> ();
			explosion.transform.position = gameObject.transform.position;
		}
		
		DestroySoldier ();
	}
	
	
	
	public override void Damage () {
		Damage (null, 1);
	} // Damage
	
	
	public override void Damage (PlayerScript aPlayer) {
		Damage (aPlayer, 1);
	} // Damage
	
	
	public override void Damage (PlayerScript aPlayer, int aDamage) {
		
		lives -= aDamage;
		
		meshRenderer.sharedMaterial = hitMaterial;
		// The hit material lasts hitFrames frames at the current frame rate, for example about
		// 0.05 seconds for 3 frames at 60 frames per second.
		hitDuration = Time.deltaTime * hitFrames;
		
		if (lives <= 0) {
			Explode ();
		}
		
	} // Damage
	
	
	public override void DestroySoldier () {
		DestroySoldier (true);
	} // DestroySoldier
	
	
	public override void DestroySoldier (bool withBenefits) {
		
		Soldiers.DeRegister (this);
		
		if (withBenefits) {
			
			if (Utils.RandomPercentage () <= spawnPickUpChance && pickUp != null) {
				PickUps.Create (gameObject.transform.position, pickUp);
			}
			
			// VFX
			if (Settings.gameSpecifics.gore) {
				Effects.Create ("Effects/Misc/BloodBurst_PS", gameObject.transform.position.SetY (0.01f));
				
				// Random.Range with ints excludes the upper bound, so 3 to 7 gibs spawn. Each gib
				// is pushed in an upward-biased direction with a force of 1500 to 1699.
				int gibCount = Random.Range (3, 8);
		
				for (int i = 0; i < gibCount; i++) {
					
					GameObject gibInstance = Loader.LoadGameObject ("Effects/Misc/Gib_Prefab");
					gibInstance.transform.position = gameObject.transform.position + new Vector3 (0, 1, 0);
					
					Vector3 gibForceDirection = (Random.onUnitSphere).AbsY () + Vector3.up;
					gibForceDirection.Normalize ();
						
					Rigidbody gibRigidBody = gibInstance.GetComponent <Rigidbody> ();
					gibRigidBody.AddForce (gibForceDirection * (1400 + (Random.Range (100, 300))));
					
					gibInstance.transform.parent = Effects.parentObject.transform;
					
					gibInstance.AddComponent <DestroyEffect> ();
				}
			}
			
			// SFX
			Audio.PlaySFX ("Misc/CivilianDeath" + Random.Range (1, 5));
		}
		
		Destroy (gameObject);
	} // DestroySoldier
	
}
