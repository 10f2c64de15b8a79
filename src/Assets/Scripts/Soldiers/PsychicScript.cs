/*
 * Drives a panicking enemy unit that runs straight ahead, bounces off obstacles, sinks and bobs in
 * water, and is flung away when a player runs it over. SoldierScript.Update calls UpdateSpecific
 * each frame after its own pause, distance and lifetime checks. UpdateSpecific runs the sub-state
 * machine, then raycasts down to refresh floorY and aboveWater for the next frame's water test.
 * OnCollisionEnter either turns Panic into Dead on a player bump or reflects the run direction off
 * other contacts. A dead unit is removed by its death countdown, by a later player contact or by
 * the distance checks, and DestroySoldier(true) adds flying gibs to the base death effects.
 */
using UnityEngine;

public class PsychicScript : SoldierScript
{
	private float timer;
    private Ray ray;
    private RaycastHit rayCastHit;
    private bool hitResult;
    private bool aboveWater;
    private bool waterSplashSpawned;
    /// <summary>
    /// Surface height under the unit from the last downward raycast, or the unit's own height that
    /// frame when the ray hits nothing.
    /// </summary>
    private float floorY;

    public SubStates subState = SubStates.Idle;
    private Vector3 direction = Vector3.zero;
    /// <summary>
    /// Raycast mask for layers 0 and 4, Unity's built-in Default and Water layers; a hit on layer 4
    /// marks the unit as above water.
    /// </summary>
    private LayerMask layerMask = (1 << 0) + (1 << 4);

    public enum SubStates
    {
        Inactive,
        Idle,
        Panic,
        Floating,
        Dead
    }

    /// <summary>
    /// Units of this type start moving at once: state Move keeps the base Update running, Panic
    /// starts the run, and the run direction is the forward vector at spawn time, which for example
    /// CreateRandomEnemy sets with LookAt.
    /// </summary>
    protected override void InitializeSpecifics()
    {
        type = Soldiers.Types.Psychic;
        gameObject.SetLayerRecursively((int)Soldiers.layerEnemy);
        state = States.Move;
        subState = SubStates.Panic;
        direction = gameObject.transform.forward;
    }

    protected override void UpdateSpecific()
    {
        deltaTime = Time.deltaTime;

        // don't do the following
        // - when the game is paused
        // - when the missions are not active
        if (Game.state.paused || !Mission.active || state == States.Dead)
        {
            return;
        }

        // Drives the Floating bob; it keeps counting in every sub-state.
        timer += deltaTime;

        switch (subState)
        {
            case SubStates.Inactive:
                // do nothing
                break;

            case SubStates.Idle:
                // Idle is only a pass-through and always hands over to Panic on this update.
                if (subState != SubStates.Floating)
                {
                    subState = SubStates.Panic;
                }
                break;

            case SubStates.Panic:
                // Turns smoothly toward direction, which OnCollisionEnter rewrites on bounces; a
                // Slerp factor of speed * deltaTime, e.g. 5 * 0.02 = 0.1, covers a tenth of the
                // remaining angle per frame, while movement goes straight along direction at speed
                // units per second.
                Quaternion newRotation = Quaternion.LookRotation(direction);
                gameObject.transform.rotation = Quaternion.Slerp(gameObject.transform.rotation, newRotation, speed * deltaTime);
                gameObject.transform.position += direction * speed * deltaTime;

                if (aboveWater)
                {
                    // floorY is the water surface from last frame's raycast; once the unit drops
                    // below it, animation and gravity are switched off, the unit is pinned half a
                    // unit under the surface and a single splash plays, after which Floating takes
                    // over.
                    if (gameObject.transform.position.y < floorY && !waterSplashSpawned)
                    {
                        Destroy(animator);
                        rigidBody.useGravity = false;
                        rigidBody.velocity = Vector3.zero;
                        gameObject.transform.position = gameObject.transform.position.SetY(floorY - 0.5f);

                        Effects.Create("Effects/Misc/WaterSplashSmall_PS", gameObject.transform.position.SetY(floorY + 0.01f));
                        Audio.PlaySFX("Effects/WaterSplash");
                        waterSplashSpawned = true;

                        subState = SubStates.Floating;
                    }
                }
                break;

            case SubStates.Floating:
                // Per-frame offset of cos(timer) * 0.0003, not scaled by deltaTime, so the unit
                // alternates rising and sinking every pi seconds of timer around its sunk height.
                gameObject.transform.position += new Vector3(0, 1f, 0) * (Mathf.Cos(timer) * 0.0003f);
                break;

            case SubStates.Dead:
                // A non-positive lifeTimeAfterDeath skips this countdown; otherwise the body is
                // removed without pickup, gore or sound once it runs out.
                if (lifeTimeAfterDeath > 0)
                {
                    lifeTimeAfterDeath -= deltaTime;
                    if (lifeTimeAfterDeath <= 0)
                    {
                        DestroySoldier(false);
                    }
                }
                break;
        }

        // Refreshes floorY and aboveWater for the next update: the ray starts at height 1 and
        // looks down 50 units, so it finds ground or water at or below y = 1 under the unit.
        floorY = gameObject.transform.position.y;
        ray = new Ray(gameObject.transform.position.SetY(1f), Vector3.down);
        hitResult = Physics.Raycast(ray, out rayCastHit, 50f, layerMask);
        if (hitResult)
        {
            floorY = rayCastHit.point.y;
            aboveWater = rayCastHit.collider.gameObject.layer == 4 ? true : false;
        }

        // distance to players
        float zDistance = gameObject.transform.position.z - Players.GetClosest(gameObject.transform.position).transform.position.z;

        // Do we need to destroy ourselves
        //  - Im on the floor and is behind (zDistance is negative) the distance set
        //  - I have a set lifetime
        if (zDistance <= -15 || gameObject.transform.position.y < -5)
        {
            DestroySoldier(false);
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // The other body is the collider's top parent tagged Damageable; playerForwardSpeed is 0
        // when that body has no PlayerScript, which zeroes the blood spread and fling force below.
        GameObject aGameObject = collision.collider.gameObject;
        GameObject aPlayer = aGameObject.FindTopParentWithTag("Damageable");
        PlayerScript aPlayerScript = aPlayer.GetComponent<PlayerScript>();
        float playerForwardSpeed = aPlayerScript != null ? aPlayerScript.currentForwardSpeed : 0;
        // Horizontal unit vector from the other body to this unit, used as the push and blood
        // direction.
        Vector3 direction = (gameObject.transform.position.SetY(0) - aPlayer.transform.position.SetY(0)).normalized;

        // A bump needs the player layer and lives above zero; lives is set to 0 below, so each
        // unit is bumped at most once and later player contacts fall to the else branch.
        if (aGameObject.layer == (int)Players.layer && lives > 0)
        {
            // Bump
            Destroy(animator);
            if (Settings.gameSpecifics.gore)
            {
                GameObject aBloodBump = Effects.Create("Effects/Misc/BloodRunOver_PS", gameObject.transform.position.SetY(0.01f));
                ParticleSystem aPSBump = aBloodBump.GetComponentInChildren<ParticleSystem>();
                aPSBump.startSpeed *= playerForwardSpeed;
                aBloodBump.transform.LookAt(aBloodBump.transform.position + direction * 100f);
                aBloodBump.transform.parent = Effects.parentObject.transform;
            }
            // Pushes the unit out along the contact normal, unlocks rotation so it tumbles, and
            // launches it up and away with direction given Y 0.8, normalized, times 200 *
            // playerForwardSpeed; e.g. speed 10 gives a force of 2000.
            gameObject.transform.position += collision.contacts[0].normal * 1.5f;
            rigidBody.freezeRotation = false;
            rigidBody.AddForce(direction.SetY(0.8f).normalized * (200 * playerForwardSpeed));
            // Random.Range on ints excludes the maximum, so one of Whoosh1 to Whoosh4 plays.
            Audio.PlaySFX("Effects/Whoosh" + Random.Range(1, 5));
            lives = 0;
            playerForwardSpeed = 0;
            // Drops any hit-flash material so the thrown body keeps its normal look.
            meshRenderer.sharedMaterial = sourceMaterial;
            subState = SubStates.Dead;

            if (aPlayerScript != null)
            {
                aPlayerScript.score += score;
            }

            if (aPlayerScript != null)
            {
                Achievements.UpdateAchievement("HitNRun");
            }
        }
        else
        {
            // Hit
            if (subState == SubStates.Panic)
            {
                // Reflects the run off the obstacle and flattens it to the ground plane; e.g.
                // running along (0, 0, 1) into a wall with normal (0, 0, -1) turns the unit back
                // along (0, 0, -1).
                this.direction = Vector3.Reflect(this.direction, collision.contacts[0].normal).SetY(0).normalized;
            }

            if (subState == SubStates.Dead)
            {
                // A dead body hitting something at 5 or more units per second leaves blood and a
                // bounce sound; a slower contact with a body that has a PlayerScript, such as a
                // player touching the fallen unit, removes it with pickup chance, gore and death
                // sound.
                float aVelocity = rigidBody.velocity.magnitude;
                if (aVelocity >= 5 && Settings.gameSpecifics.gore)
                {
                    Effects.Create("Effects/Misc/BloodBump_PS", collision.contacts[0].point.SetY(0.01f));
                    Audio.PlaySFX("Effects/ObjectBounce" + Random.Range(1, 5));
                }
                else if (aPlayerScript != null)
                {
                    DestroySoldier();
                }
            }
        }
    }

    public override void DestroySoldier()
    {
        DestroySoldier(true);
    }

    public override void DestroySoldier(bool withBenefits)
    {
        Soldiers.DeRegister(this);

        if (withBenefits)
        {
            if (Utils.RandomPercentage() <= spawnPickUpChance && pickUp != null)
            {
                PickUps.Create(gameObject.transform.position, pickUp);
            }

            if (Settings.gameSpecifics.gore)
            {
                Effects.Create("Effects/Misc/BloodBurst_PS", gameObject.transform.position.SetY(0.01f));
                // Random.Range on ints excludes the maximum, giving 3 to 7 gibs.
                int aNumberOfParts = Random.Range(3, 8);
                for (int i = 0; i < aNumberOfParts; i++)
                {
                    // 1. Create part
                    GameObject aPart = Loader.LoadGameObject("Effects/Misc/Gib_Prefab");
                    aPart.transform.position = gameObject.transform.position + new Vector3(0, 1, 0);

                    // 2. Throw part in different directions
                    var aForceVector = Random.onUnitSphere.AbsY();
                    aForceVector += Vector3.up * 2;
                    aForceVector.Normalize();
                    Rigidbody aRigidbody = aPart.GetComponent<Rigidbody>();
                    aRigidbody.AddForce(aForceVector * (1400 + Random.Range(100, 300)));
                    aPart.transform.parent = Effects.parentObject.transform;
                    aPart.AddComponent<DestroyEffect>();
                }
            }

            Audio.PlaySFX("Misc/CivilianDeath" + Random.Range(1, 5));
        }

        Destroy(gameObject);
    }
}
