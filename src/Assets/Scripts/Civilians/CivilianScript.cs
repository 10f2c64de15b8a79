/*
 * Runs one pedestrian who flees along a fixed heading, can splash into water and float, and dies
 * when run over by a player or damaged to zero lives. Start builds its physics, sets its facing
 * and layer and registers it with the static Civilians list. Each Update counts down the hit
 * flash, moves it according to its state, and re-casts a ray down to find the ground height and
 * whether it is water. Collisions decide between being run over, bouncing off walls, or bloody
 * bumps after death. Every removal path goes through DestroyCivilian, which deregisters before
 * destroying.
 */
using UnityEngine;

public class CivilianScript : MonoBehaviour 
{
	public enum States
	{
		Inactive,
		Idle,
		Panic,
        Floating,
		Dead
	}
	
	[Header("State")]
	public States				state = States.Idle;

	[Header("Type, Live & speed")]
	public int 					lives = 3;
	public float 				speed = 3;
	public int					score = 10;
	/// <summary>
	/// A value of zero or less turns the lifetime countdown off. A positive value removes the
	/// civilian silently once it runs out.
	/// </summary>
	public float				lifeTime = -1f;
    /// <summary>
    /// Seconds the body stays around in the Dead state before it is removed without effects.
    /// </summary>
    public float                lifeTimeAfterDeath = 3f;

    private Vector3				direction = Vector3.zero;
	private int					hitFrames = 4;
	private Material			sourceMaterial;
	private Material			hit;
	private Renderer			meshRenderer;
	private float				hitDuration;

    private GameObject			civilian;
	private Animation			animator;
	private float				deltaTime, timer;
    /// <summary>
    /// Bits 4 and 0 give the mask value 17.
    /// </summary>
    private LayerMask           layerMask = (1 << 4) + (1 << 0); // "Water" + "Default"
    private Ray                 ray;
    private RaycastHit          rayCastHit;
    private bool                hitResult;
    private bool                aboveWater;
    private bool                waterSplashSpawned;
    private Rigidbody           rigidBody;
    private float               floorY;

	/// <summary>
	/// Child 0 is taken to be the visible model: it gets the BoxCollider, while the root gets the
	/// Rigidbody with rotation frozen so it stays upright while running.
	/// </summary>
	private void Start () 
	{
        civilian = gameObject.transform.GetChild(0).gameObject;
        civilian.AddComponent<BoxCollider>();
        rigidBody = gameObject.AddComponent<Rigidbody>();
        rigidBody.freezeRotation = true;
        animator = civilian.GetComponent<Animation>();
        direction = gameObject.transform.forward;
        // The model is turned to face away from its heading; in Panic the Slerp then turns it back
        // towards the heading over a few frames.
        gameObject.transform.LookAt(gameObject.transform.position - direction * 10);
        gameObject.SetLayerRecursively((int)Civilians.layer);
		gameObject.tag = "Damageable";
		// The integer overload of Random.Range is used, so an offset from -2 to 6 is added; the
		// default 3 becomes 1 to 9.
		speed += Random.Range(-2, 7);

        meshRenderer = civilian.GetComponent<MeshRenderer>();
		sourceMaterial = meshRenderer.sharedMaterial;
		hit = Loader.LoadMaterial("Misc/CiviliansHit_Material");
		Ambient.currentAmbientData.StoreStandardMaterial(sourceMaterial);
        gameObject.transform.parent = Civilians.parentObject.transform;

        // Registration comes last. Civilians.Initialize must already have created the list, or Add
        // has no list to add to.
        Civilians.Register(this);
	}
	
	/// <summary>
	/// The hit-flash timer runs even while paused, so the tint is cleared on time. Movement, timers
	/// and despawn checks stop while the game is paused or the mission is not active.
	/// </summary>
	virtual protected void Update () 
	{       
        deltaTime = Time.deltaTime;

		if (hitDuration > 0) 
		{ 
			hitDuration = Mathf.Max(0, hitDuration - Time.deltaTime); 
		} 

		if (hitDuration == 0 && meshRenderer.sharedMaterial != sourceMaterial) 
		{ 
			meshRenderer.sharedMaterial = sourceMaterial; 
		} 

        if (Game.state.paused || !Mission.active) { return; }

        timer += Time.deltaTime;
        switch (state) 
        {
        case States.Inactive:
            break;
        // An Idle civilian starts running on the first frame that is neither paused nor outside an
        // active mission.
        case States.Idle:
            if (state != States.Floating)
            {
                state = States.Panic;
            }
            break;
        case States.Panic:
            Quaternion rotation = Quaternion.LookRotation(direction);
            gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, rotation, speed * deltaTime);
            gameObject.transform.position += direction * speed * deltaTime;
            // floorY here is still the value from the previous frame's raycast, because the ray is
            // cast only after this switch.
            if (aboveWater)
            {
                // Dropping below the water surface is handled once: animation removed, gravity and
                // velocity cleared, the body is held 0.5 under the surface, and the splash effect
                // appears just above it.
                if (gameObject.transform.position.y < floorY && !waterSplashSpawned)
                {
                    Destroy(animator);
                    rigidBody.useGravity = false;
                    rigidBody.velocity = Vector3.zero;
                    gameObject.transform.position = gameObject.transform.position.SetY(floorY - 0.50f);
                    Effects.Create("Effects/Misc/WaterSplashSmall_PS", gameObject.transform.position.SetY(floorY + 0.01f));
                    Audio.PlaySFX("Effects/WaterSplash");
					waterSplashSpawned = true;
                    state = States.Floating;
                }
            }
            break;
        case States.Floating:
            // The small upward step follows cos(timer), so the body rises and sinks around its
            // resting height, giving a bob.
            gameObject.transform.position += new Vector3(0.0f, 1.0f, 0f) * (Mathf.Cos(timer) * 0.0003f);
            break;
        case States.Dead:
				if (lifeTimeAfterDeath > 0) 
				{ 
					lifeTimeAfterDeath -= deltaTime;
					if (lifeTimeAfterDeath <= 0) 
					{ 
						DestroyCivilian(false);
					}
				}
            break;
        }

        // When the ray hits nothing, floorY stays at the civilian's own height and aboveWater
        // keeps its old value.
        floorY = gameObject.transform.position.y;
        // The ray starts at height 1 whatever the civilian's height, and reaches down 50 units.
        ray = new Ray(gameObject.transform.position.SetY(1.0f), Vector3.down);
        hitResult = Physics.Raycast(ray, out rayCastHit, 50.0f, layerMask);
        if (hitResult)
        {
            floorY = rayCastHit.point.y;
            aboveWater = rayCastHit.collider.gameObject.layer == 4 ? true : false;
        }

        if (lifeTime > 0)
        {
            lifeTime -= deltaTime;
            if (lifeTime < 0) 
            {
                DestroyCivilian(false);
            }
        }
        
        // A negative value means the civilian is behind the nearest player along z; 15 units
        // behind, or falling under y = -5, removes it without effects.
        float playerDistance = gameObject.transform.position.z - Players.GetClosest(gameObject.transform.position).transform.position.z;
        if (playerDistance <= -15 || gameObject.transform.position.y < -5)
        {
            DestroyCivilian(false);	
        }
	}

	private void OnCollisionEnter(Collision aCollision)
	{
        GameObject theOtherObject = aCollision.collider.gameObject;
		// Setting lives to 0 below means later player contacts with the body skip this branch.
		if (theOtherObject.layer == (int)Players.layer && lives > 0) // Run over by a player, that's not dead already
		{
			var damageable = Utils.FindTopParentWithTag(theOtherObject, "Damageable");
            var playerScript = damageable.GetComponent<PlayerScript>();
            var force = playerScript.currentForwardSpeed;
            // Horizontal unit vector from the player to the civilian, used both to aim the blood
            // spray and to push the body.
            var bloodDir = (Vector3Extensions.SetY(gameObject.transform.position, 0) - Vector3Extensions.SetY(damageable.transform.position, 0)).normalized;

			if (Settings.gameSpecifics.gore)
			{
				GameObject bloodParticle = Effects.Create("Effects/Misc/BloodRunOver_PS", gameObject.transform.position.SetY(0.01f));
                ParticleSystem ps = bloodParticle.GetComponentInChildren<ParticleSystem>();
                ps.startSpeed *= force;
                bloodParticle.transform.LookAt(bloodParticle.transform.position + bloodDir * 100);
                bloodParticle.transform.parent = Effects.parentObject.transform;
			}

			// The body is moved 1.5 units along the first contact normal before the push.
			gameObject.transform.position += aCollision.contacts[0].normal * 1.5f;
            
            Destroy(animator);
            rigidBody.freezeRotation = false;
            // With bloodDir (1,0,0), SetY gives (1,0.8,0), about (0.78,0.62,0) once normalized, so
            // the launch rises at roughly 39 degrees with a force of 200 per unit of player speed.
            rigidBody.AddForce(bloodDir.SetY(0.8f).normalized * (200 * force)); // Sends the civilian flying
            
			// The integer Random.Range(1, 5) picks a sound suffix from 1 to 4.
			Audio.PlaySFX("Effects/Whoosh" + Random.Range(1, 5));
			lives = 0;
            state = States.Dead;
            
    		if (playerScript != null)
    		{ 
				Achievements.UpdateAchievement("RoadRage");
            } 
		}
		else 
		{
			if (state == States.Panic) // Hits a wall
			{
				// The heading is mirrored off the contact surface and flattened so the civilian
				// keeps running level.
				direction = Vector3.Reflect(direction, aCollision.contacts[0].normal).SetY(0).normalized;
			}

			if (state == States.Dead) // Is the dead thing falling?
			{
                var velMagnitude = rigidBody.velocity.magnitude;
                // A fast-moving body at least 5 units per second leaves a blood mark and makes a
                // sound. A slower one, or any contact when gore is off, ends it with the full
                // death effects.
                if (velMagnitude >= 5 && Settings.gameSpecifics.gore)
                {
                    Effects.Create("Effects/Misc/BloodBump_PS", aCollision.contacts[0].point.SetY(0.01f));
                    Audio.PlaySFX("Effects/ObjectBounce" + Random.Range(1, 5));
                }
                else
                {
                    DestroyCivilian();
                }
			}
		}
	}

	public void Damage() { Damage(null, 1); }
	public void Damage(PlayerScript aPlayer) { Damage(aPlayer, 1); }
	/// <summary>
	/// The material swap flashes the hit colour; Update restores the original once hitDuration
	/// reaches zero. Lives at or below zero remove the civilian with effects.
	/// </summary>
	public void Damage(PlayerScript aPlayer, int aDamage)
	{
		lives -= aDamage;
		meshRenderer.sharedMaterial = hit;
		// The flash lasts four frames at the current frame time, for example 4 × 0.016 = 0.064
		// seconds.
		hitDuration = Time.deltaTime * hitFrames;
		
		if (lives <= 0)
		{
			DestroyCivilian();
		}
	}

	virtual public void DestroyCivilian() { DestroyCivilian(true); }
	/// <summary>
	/// Deregistering first keeps the static list from holding an object that is about to be
	/// destroyed. withBenefits adds the blood burst (with gore on) and a random death sound; silent
	/// removals pass false.
	/// </summary>
	virtual public void DestroyCivilian(bool withBenefits)
    {
		Civilians.DeRegister(this);

		if (withBenefits)
		{
			if (Settings.gameSpecifics.gore)
            {
                Effects.Create("Effects/Misc/BloodBurst_PS", gameObject.transform.position.SetY(0.01f));
            }
            
			Audio.PlaySFX("Misc/CivilianDeath" + Random.Range (1, 5));
		}

        Destroy(gameObject);
    }
}
