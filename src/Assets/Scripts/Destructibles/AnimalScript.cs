/*
 * Handles an animal being run over, in two phases keyed on lives. A collision from the player
 * layer while lives remain launches the animal away from the car with force scaled by the car's
 * forward speed, plays sounds and, with gore on, blood effects, then sets lives to 0. Later
 * collisions bounce or destroy it.
 */
using System.Collections.Generic; using UnityEngine;

public class AnimalScript : DestructibleScript {
	[Header("Sounds")]
	public AudioClip hitSFX;
	public AudioClip deathSFX;


	protected override void Initialize() {

	}

	protected override void Update() {

	}

	protected override void OnCollisionEnter(Collision collision) {
		GameObject collObj = collision.collider.gameObject;

		// Setting lives to 0 at the end means this launch runs once, and every later collision
		// takes the second branch.
		if (collObj.layer == (int)Players.layer && lives > 0) {
			GameObject car = Utils.FindTopParentWithTag(collObj, "Damageable");
			PlayerScript carScript = car.GetComponent<PlayerScript>();
			float hitSpeed = carScript.currentForwardSpeed;
			// Zeroing Y on both positions keeps the push direction horizontal.
			Vector3 moveDirection = (gameObject.transform.position.SetY(0f) - car.transform.position.SetY(0f)).normalized;

			/*	SMOKE */
			if (Settings.gameSpecifics.gore) {
				GameObject blood = Effects.Create("Effects/Misc/BloodRunOver_PS", gameObject.transform.position.SetY(.01f));
				if (deathSFX != null) {
					Audio.PlaySFX(deathSFX);
				}
				ParticleSystem bloodPS = blood.GetComponentInChildren<ParticleSystem>();
				bloodPS.startSpeed *= hitSpeed;

				blood.transform.LookAt(blood.transform.position + moveDirection * 100f);
				blood.transform.parent = Effects.parentObject.transform;
			}


			gameObject.transform.position += collision.contacts[0].normal * 1.5f;
			rigidBody.freezeRotation = false;
			rigidBody.constraints = RigidbodyConstraints.None;
			// The direction gets an upward 0.8 and is renormalized; at speed 10 the force is 2000.
			rigidBody.AddForce(moveDirection.SetY(.8f).normalized * (200 * hitSpeed));

			// Integer Random.Range excludes its maximum, so this picks Whoosh1 to Whoosh4.
			Audio.PlaySFX("Effects/Whoosh" + Random.Range(1, 5));
			if (hitSFX != null) {
				Audio.PlaySFX(hitSFX);
			}
			lives = 0;
		}
		else if (lives == 0) {
			float collisionBounceSpeed = rigidBody.velocity.magnitude;
			// With gore off, this test fails, so any collision after the launch destroys the
			// animal.
			if (collisionBounceSpeed >= 5f && Settings.gameSpecifics.gore) {
				Effects.Create("Effects/Misc/BloodBump_PS", collision.contacts[0].point.SetY(.01f));
				Audio.PlaySFX("Effects/ObjectBounce" + Random.Range(1, 5));
			}
			else {
				if (Settings.gameSpecifics.gore) {
					Effects.Create("Effects/Misc/BloodBurst_PS", gameObject.transform.position.SetY(.01f));
				}
				if (deathSFX != null) {
					Audio.PlaySFX(deathSFX);
				}

				DestroyDestructible();
			}
		}
	}
}
