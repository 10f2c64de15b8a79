/*
 * Base behaviour shared by all soldier units: it sets up collider, physics, materials and
 * registration, then runs common per-frame logic before handing over to a subclass. Initialize
 * runs once, from Start or earlier from a caller, and calls InitializeSpecifics before registering
 * with Soldiers. Update restores the hit-flash material, stops while paused, with no active
 * mission or when dead, then applies activation, despawn and lifetime rules before UpdateSpecific.
 * Damage counts lives down and leads to DestroySoldier, which deregisters the unit and optionally
 * spawns a pickup, gore and sound before destroying the object.
 */
using UnityEngine;

public class SoldierScript : MonoBehaviour
{
    // Inspector: Main
    [Header("Active")]
    public bool active;

    [Header("State")]
    public States state;
    public GameObject pickUp;

    // Internal
    internal GameObject soldier;
    internal Rigidbody rigidBody;
    internal Animation animator;
    internal float deltaTime;
    internal PlayerScript playerScript;
    internal Material sourceMaterial;
    internal Material hitMaterial;
    internal Renderer meshRenderer;
    internal float hitDuration;
    /// <summary>
    /// Lets Start skip setup when Initialize was already called directly.
    /// </summary>
    private bool initialized;

    // Enumerators
    public enum States
    {
        Idle,
        Move,
        Dead
    }

    // Inspector Fields
    [Header("Type, Live & speed")]
    public Soldiers.Types type = Soldiers.Types.Fighter;
    public int lives = 3;
    public int score = 10;
    public float speed = 5;
    public float lifeTime = -1;
    public float lifeTimeAfterDeath = 3.0f;
    public float activeRangeZ = 25;

    [Header("Spawn on death")]
    public float spawnPickUpChance = 0.1f;

    /// <summary>
    /// Number of frames the hit material stays on after Damage, measured with the frame time of the
    /// damaging frame.
    /// </summary>
    internal int hitFrames = 4;

    void Start()
    {
        if (!initialized)
        {
            Initialize();
        }
    }

    public void Initialize()
    {
        gameObject.tag = "Damageable";
        // The first child holds the mesh, animation and collider, so a prefab without a child
        // fails here.
        soldier = gameObject.transform.GetChild(0).gameObject;
        BoxCollider bc = soldier.AddComponent<BoxCollider>();
        // fix the size of the box collider
        var boxSize = bc.size;
        boxSize.x *= 4;
        boxSize.y *= 2;
        // shift is minus the original height, so the center rises by half of it and the enlarged
        // box keeps its bottom in place; e.g. height 1, center 0 becomes height 2, center 0.5,
        // bottom still at -0.5.
        var shift = bc.size.y - boxSize.y;
        bc.size = boxSize;
        bc.center -= new Vector3(0, shift * 0.5f, 0);
        rigidBody = gameObject.AddComponent<Rigidbody>();
        rigidBody.freezeRotation = true;
        animator = soldier.GetComponent<Animation>();
        meshRenderer = soldier.GetComponent<MeshRenderer>();
        sourceMaterial = meshRenderer.sharedMaterial;
        hitMaterial = Loader.LoadMaterial("Units/UnitsHit_Material");

        // Register sourceMaterial
        Ambient.currentAmbientData.StoreStandardMaterial(sourceMaterial);

        // Needs Soldiers.Initialize to have run, for parentObject here and the registry used just
        // below.
        gameObject.transform.parent = Soldiers.parentObject.transform;
        InitializeSpecifics();

        Soldiers.Register(this);
        initialized = true;
    }

    protected virtual void InitializeSpecifics()
    {
        // for children
    }

    void Update()
    {
        deltaTime = Time.deltaTime;

        if (hitDuration > 0)
        {
            // The hit flash counts down even while paused, and the original material returns once
            // it reaches zero.
            hitDuration = Mathf.Max(0, hitDuration - Time.deltaTime);
        }
        if (hitDuration == 0 && meshRenderer.sharedMaterial != sourceMaterial)
        {
            meshRenderer.sharedMaterial = sourceMaterial;
        }

        // don't do the following
        // - when the game is paused
        // - when the missions are not active
        if (Game.state.paused || !Mission.active || state == States.Dead)
        {
            return;
        }

        // Check if we are active
        if (!active)
        {
            // Once a player comes within activeRangeZ the flag stays set; nothing here clears it.
            active = Players.IsPlayerInRange(transform.position, activeRangeZ);
        }

        // Get closest player, we could use that to calculate the deactivation distance (using distance on the Z axis), and add more performance by not doing them in our children
        PlayerScript closestPlayerScript = Players.GetClosest(gameObject.transform.position);
        if (closestPlayerScript != null)
        {
            // distance to players
            float zDistance = gameObject.transform.position.z - closestPlayerScript.transform.position.z;

            // Do we need to destroy ourselves
            //  - Im on the floor and is behind (zDistance is negative) the distance set
            //  - I have a set lifetime
            if (zDistance <= -15 || gameObject.transform.position.y < -5)
            {
                // Units 15 or more units behind the closest player along z, or fallen below y =
                // -5, are removed without pickup or effects.
                DestroySoldier(false);
            }
        }

        // LifeTime
        if (lifeTime > 0)
        {
            // The default lifeTime of -1 disables this timer; a positive value removes the unit
            // quietly when it runs out.
            lifeTime -= deltaTime;

            if (lifeTime <= 0)
            {
                DestroySoldier(false);
            }
        }

        UpdateSpecific();
    }

    virtual protected void UpdateSpecific()
    {
        // for children
    }

    public void Jump(Vector3 aBaseForce, float aHeight)
    {
        // Launch speed for a given peak height from v = sqrt(2gh); e.g. height 2 with gravity
        // -9.81 gives about 6.26. The Y of aBaseForce is replaced and the result overwrites the
        // current velocity.
        float aJumpVelocity = Mathf.Sqrt(2.0f * aHeight * Mathf.Abs(Physics.gravity.y));
        Vector3 aJumpDirection = aBaseForce.SetY(aJumpVelocity);

        rigidBody.velocity = aJumpDirection;
    }

    public virtual void Damage()
    {
        Damage(null, 1);
    }

    public virtual void Damage(PlayerScript aPlayer)
    {
        Damage(aPlayer, 1);
    }

    public virtual void Damage(PlayerScript aPlayer, int aDamage)
    {
        lives -= aDamage;
        meshRenderer.sharedMaterial = hitMaterial;
        // About hitFrames frames at the current frame rate, e.g. 4 * 0.0167 ≈ 0.067 seconds at 60
        // fps.
        hitDuration = Time.deltaTime * hitFrames;

        if (lives <= 0)
        {
            // Score goes only to a known player; the death takes the full path with pickup chance,
            // gore and sound.
            if (aPlayer != null)
            {
                aPlayer.score += score;
            }
            DestroySoldier();
        }   
    }

    public virtual void DestroySoldier()
    {
        DestroySoldier(true);
    }

    public virtual void DestroySoldier(bool withBenefits)
    {
        Soldiers.DeRegister(this);

        if (withBenefits)
        {
            // spawnPickUpChance is compared with Utils.RandomPercentage(), and a pickup appears
            // only when a pickUp prefab is set.
            if (Utils.RandomPercentage() <= spawnPickUpChance && pickUp != null)
            {
                PickUps.Create(gameObject.transform.position, pickUp);
            }

            if (Settings.gameSpecifics.gore)
            {
                Effects.Create("Effects/Misc/BloodBurst_PS", gameObject.transform.position.SetY(0.01f));
            }

            Audio.PlaySFX("Misc/CivilianDeath" + Random.Range(1, 5));
        }

        Destroy(gameObject);
    }
}
