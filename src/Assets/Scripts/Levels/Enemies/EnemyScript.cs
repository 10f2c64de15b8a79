/*
 * Base behaviour for every enemy. Start sets up the tag, layer, a frozen Rigidbody, colliders and
 * a record of the original materials, then calls the Initialize hook and registers with Enemies.
 * Update ends any hit flash, skips everything while paused or outside a mission, and runs the
 * UpdateSpecifics hook only while a player is within activeRangeZ. Damage counts down lives and
 * swaps in hitMaterial for a few frames; Die credits the killing player once and hands over to
 * DestroyEnemy, which may drop a pick-up or a soldier before destroying the object.
 */
using UnityEngine;
using System.Collections.Generic;


[RequireComponent(typeof(Rigidbody))]
public class EnemyScript : MonoBehaviour
{
	[Header("Active")]
		public bool active;

	[Header("Hit effect")]
		public Material hitMaterial;

	private float hitDuration;
	private bool hitMaterialsOn;
	private bool dead;
	private MeshRenderer[] meshRenderers;
	private Dictionary<MeshRenderer, Material[]> sourceMaterials;

	[Header("Impact & Death")]
		public GameObject impact;
		public GameObject deathEffect;
		public GameObject pickUp;

	internal Rigidbody rigidBody;

	[Header("Lives & Score")]
		public int lives = 3;
		public int score = 10;
		public float activeRangeZ = 20f;
		public int hitFrames = 4;

	[Header("Spawn on death")]
		public float spawnPickUpChance = 1f;
		public float spawnSoldierChance = 1f;


	//SETUP=====================================================================
	private void Start()
	{
		this.gameObject.tag = "Damageable";

		// Enemies.Initialize must have run first, since layer, parentObject and the list used by
		// Register come from it.
		this.gameObject.SetLayerRecursively((int)Enemies.layer);

		rigidBody = this.gameObject.GetComponent<Rigidbody>();
		rigidBody.constraints = RigidbodyConstraints.FreezeAll;

		meshRenderers = this.gameObject.GetComponentsInChildren<MeshRenderer>();

		sourceMaterials = new Dictionary<MeshRenderer, Material[]>();

		foreach(MeshRenderer meshRenderer in meshRenderers)
		{
			if (!meshRenderer.enabled)
			{
				continue;
			}

			// Enabled renderers without a collider get a box collider so hits register on them;
			// objects whose name contains "Rotor" are left without one.
			if (meshRenderer.gameObject.GetComponent<Collider>() == null)
			{
				if (!meshRenderer.gameObject.name.Contains("Rotor"))
				{
					meshRenderer.gameObject.AddComponent<BoxCollider>();
				}
			}

			// Keeps the shared materials so Update can put them back after a hit flash.
			sourceMaterials[meshRenderer] = meshRenderer.sharedMaterials;

			foreach (Material material in sourceMaterials[meshRenderer])
			{
				Ambient.currentAmbientData.StoreStandardMaterial(material);
			}
		}

		if (hitMaterial == null)
		{
			hitMaterial = Loader.LoadMaterial("Effects/DefaultHit_Material", true);
		}

		this.gameObject.transform.parent = Enemies.parentObject.transform;

		// Initialize runs after rigidBody is assigned, so subclasses can change its constraints.
		Initialize();

		Enemies.Register(this);
	}
	//==========================================================================


	protected virtual void Initialize()
	{
	}

	//EVERY FRAME===============================================================
	private void Update()
	{
		if (hitDuration > 0f)
		{
			hitDuration = Mathf.Max(0f, hitDuration - Time.deltaTime);
		}

		// This restore runs before the pause check, so a flash still ends while paused.
		if (hitDuration == 0f && hitMaterialsOn)
		{
			foreach (KeyValuePair<MeshRenderer, Material[]> meshRendererMaterial in sourceMaterials)
			{
				meshRendererMaterial.Key.sharedMaterials = meshRendererMaterial.Value;
			}

			hitMaterialsOn = false;
		}

		if (Game.state.paused || !Mission.active)
		{
			return;
		}

		active = Players.IsPlayerInRange(this.transform.position, activeRangeZ);

		if (!active)
		{
			return;
		}

		PlayerScript bestPlayer = Players.GetClosest(this.gameObject.transform.position);
		// The value is negative when the enemy is behind the closest player on Z. Being 15 units
		// behind, or falling below y -5, removes the enemy without drops or score.
		float playerDistance = this.gameObject.transform.position.z - bestPlayer.transform.position.z;

		if (playerDistance <= -15 || this.gameObject.transform.position.y < -5)
		{
			DestroyEnemy(false);
		}

		UpdateSpecifics();
	}

	protected virtual void UpdateSpecifics()
	{
	}
	//==========================================================================

	//COLLISION & DAMAGE========================================================
	private void OnCollisionEnter(Collision collision)
	{
		GameObject collisionObject = collision.collider.gameObject;

		if (collisionObject.layer == 0)
		{
			return;
		}

		// A player hit kills this enemy outright and credits that player; any other damageable hit
		// takes one life with no credit.
		collisionObject = Utils.FindTopParentWithTag(collisionObject, "Damageable");
		PlayerScript player = collisionObject.GetComponent<PlayerScript>();

		if (player != null)
		{
			Die(player);
		}
		else
		{
			Damage();
		}
	}

	public void Damage()
	{
		Damage(null);
	}

	public void Damage(PlayerScript aPlayer)
	{
		Damage(aPlayer, 1);
	}

	public void Damage(PlayerScript aPlayer, int aDamage)
	{
		lives -= aDamage;

		if (lives <= 0)
		{
			Die(aPlayer);
		}
		else
		{
			foreach (KeyValuePair<MeshRenderer, Material[]> meshRendererMaterial in sourceMaterials)
			{
				meshRendererMaterial.Key.sharedMaterial = hitMaterial;
			}

			// Flash length is a frame count turned into seconds at the current frame time: 4
			// frames at 0.016 s is about 0.064 s.
			hitDuration = Time.deltaTime * hitFrames;
			hitMaterialsOn = true;
		}
	}
	//==========================================================================

	//DEATH=====================================================================
	public void Die(PlayerScript aPlayer)
	{
		// dead stops a second call from scoring or spawning effects again.
		if (dead)
		{
			return;
		}

		dead = true;

		if (aPlayer != null)
		{
			aPlayer.score += score;
			aPlayer.enemiesKilled++;

			Achievements.UpdateAchievement(new string[]{"Killer", "SerialKiller", "MassMurderer"});
		}

		if (deathEffect != null)
		{
			deathEffect = deathEffect.Clone(Effects.parentObject);
			deathEffect.AddComponent<DestroyOnParticlesDone>();
			deathEffect.transform.position = this.gameObject.transform.position;
			Cameras.AddShake(1f);
		}

		DestroyEnemy();
	}

	public void DestroyEnemy()
	{
		DestroyEnemy(true);
	}

	public void DestroyEnemy(bool withBenefits)
	{
		Enemies.DeRegister(this);

		if (withBenefits)
		{
			if (Utils.RandomPercentage() <= spawnPickUpChance)
			{
				if (pickUp != null)
				{
					PickUps.Create(this.gameObject.transform.position, pickUp);
				}
			}

			if (Utils.RandomPercentage() <= spawnSoldierChance)
			{
				Soldiers.Create(this.gameObject.transform.position, Soldiers.Types.Fighter);
			}
		}

		GameObject.Destroy(this.gameObject);
	}
	//==========================================================================
}
