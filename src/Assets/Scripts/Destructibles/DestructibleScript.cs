/*
 * Provides the base component for anything that can be damaged and removed. Start tags and layers
 * the object, records its position and original materials, adds colliders and registers it with
 * Destructibles. Damage lowers lives and swaps in a hit material that Update later reverts. At
 * zero lives Die awards the score, plays an effect and calls DestroyDestructible, which
 * deregisters the object, may drop a pick-up and destroys it. Subclasses hook in through
 * Initialize and the virtual methods.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;

public class DestructibleScript : MonoBehaviour
{
	public int lives = 3;
	public int score = 10;
	[Header(@"Dynamic")]
	public bool dynamic = false;
	public bool dieOnCollision = true;
	public bool damagePlayerOnCollision = true;
	public GameObject pickUp;
	[Header(@"Spawn on death")]
	public float spawnPickUpChance = 1.0f;
	internal Rigidbody rigidBody;
	internal MeshRenderer[] meshRenderers;
	/// <summary>
	/// Maps each enabled renderer to its own materials, so the hit flash can be reverted.
	/// </summary>
	internal Dictionary<MeshRenderer, Material[]> sourceMaterials;
	public Material hitMaterial;
	internal float hitDuration;
	public bool hitMaterialsOn;
	public int hitFrames = 4;
	public GameObject impact;
	public GameObject deathEffect;

	/// <summary>
	/// Position recorded at Start; subclasses move the object relative to it.
	/// </summary>
	internal Vector3 sourcePosition;
	/// <summary>
	/// Set by Die so a second call awards no second score.
	/// </summary>
	internal bool taggedForDestruction = false;

	/// <summary>
	/// Needs Destructibles.Initialize to have run first, because it uses the parent object and the
	/// registry.
	/// </summary>
	void Start()
	{
		gameObject.tag = "Damageable";
		gameObject.SetLayerRecursively(Destructibles.layerDestructibles);
		if (dynamic)
		{
			rigidBody = gameObject.GetComponent<Rigidbody>();
			if (rigidBody == null)
				rigidBody = gameObject.AddComponent<Rigidbody>();
			rigidBody.constraints = RigidbodyConstraints.FreezeAll;
		}
		sourcePosition = gameObject.transform.position;
		meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
		sourceMaterials = new Dictionary<MeshRenderer, Material[]>();
		foreach (var meshRenderer in meshRenderers)
		{
			if (!meshRenderer.enabled)
				continue;

			sourceMaterials[meshRenderer] = meshRenderer.sharedMaterials;
			foreach (var material in sourceMaterials[meshRenderer])
				Ambient.currentAmbientData.StoreStandardMaterial(material);
		}
		SetupHitMaterials();
		gameObject.transform.parent = Destructibles.parentObject.transform;
		// Subclass setup runs after the colliders and materials exist and before registration.
		Initialize();
		Destructibles.Register(this);
	}
	protected virtual void Initialize() {}
	public void SetupHitMaterials()
	{
		meshRenderers = gameObject.GetComponentsInChildren<MeshRenderer>();
		sourceMaterials = new Dictionary<MeshRenderer, Material[]>();
		foreach (var meshRenderer in meshRenderers)
		{
			if (!meshRenderer.enabled)
				continue;

			// Dynamic objects get convex mesh colliders, which Unity requires on a non-kinematic
			// Rigidbody; static ones get boxes.
			if (meshRenderer.gameObject.GetComponent<Collider>() == null)
			{
				if (dynamic)
					meshRenderer.gameObject.AddComponent<MeshCollider>().convex = true;
				else
					meshRenderer.gameObject.AddComponent<BoxCollider>();
			}
			meshRenderer.gameObject.layer = Destructibles.layerDestructibles;
			sourceMaterials[meshRenderer] = meshRenderer.sharedMaterials;
			foreach (var material in sourceMaterials[meshRenderer])
				Ambient.currentAmbientData.StoreStandardMaterial(material);
		}
		// Loads a default hit material when none is set in the inspector.
		if (hitMaterial == null)
		{
			hitMaterial = Loader.LoadMaterial("Effects/DefaultHit_Material", true);
		}
	}
	protected virtual void Update()
	{
		if (hitDuration > 0.0f)
			hitDuration = Mathf.Max(0.0f, hitDuration - Time.deltaTime);
		// Example: hitDuration 0.067 falls to 0 after a few frames; the stored materials then
		// return and the flag clears, so this runs once per flash.
		if (hitDuration == 0.0f && hitMaterialsOn)
		{
			foreach (var entry in sourceMaterials)
				entry.Key.sharedMaterials = entry.Value;
			hitMaterialsOn = false;
		}
	}
	protected virtual void OnCollisionEnter(Collision collision)
	{
		GameObject collidedObject = collision.collider.gameObject;
		// Layer 0 and the buildings layer never cause damage. The LayerMask fields hold layer
		// indices from NameToLayer, so the int comparison matches layer numbers.
		if (collidedObject.layer == 0 || collidedObject.layer == (int)Destructibles.layerBuildings)
			return;
		collidedObject = Utils.FindTopParentWithTag(collidedObject, "Damageable");
		PlayerScript player = collidedObject.GetComponent<PlayerScript>();
		// A dynamic object hit by a player either dies and scores, or is unfrozen and takes one
		// unscored hit.
		if (dynamic && player != null)
		{
			if (dieOnCollision)
			{
				if (player != null)
					Die(player);
				else
					Damage();
			}
			else
			{
				rigidBody.constraints = RigidbodyConstraints.None;
				Damage();
			}
		}
		else
		{
			// Non-dynamic objects die on any player contact and take one hit from anything else.
			if (player != null)
				Die(player);
			else
				Damage();
		}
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
		if (lives <= 0)
		{
			Die(aPlayer);
		}
		else
		{
			foreach (var entry in sourceMaterials)
				entry.Key.sharedMaterial = hitMaterial;
			hitDuration = Time.deltaTime * hitFrames;
			hitMaterialsOn = true;
		}
	}
	public virtual void Die(PlayerScript aPlayer)
	{
		if (taggedForDestruction)
			return;
		if (aPlayer != null)
			aPlayer.score += score;
		if (deathEffect != null)
		{
			// Replaces the prefab reference with its clone under the effects parent; the clone
			// removes itself when its particles finish.
			deathEffect = deathEffect.Clone(Effects.parentObject);
			deathEffect.AddComponent<DestroyOnParticlesDone>();
			deathEffect.transform.position = gameObject.transform.position;
			Cameras.AddShake(0.5f);
		}
		else
			Effects.AddDestruction(gameObject);
		taggedForDestruction = true;
		DestroyDestructible();
	}
	public virtual void DestroyDestructible()
	{
		DestroyDestructible(true);
	}
	public virtual void DestroyDestructible(bool withBenefits)
	{
		Destructibles.DeRegister(this);
		// Rolls against spawnPickUpChance; a pick-up appears only when a prefab is set.
		if (Utils.RandomPercentage() <= spawnPickUpChance && pickUp != null) 
		{
			PickUps.Create(gameObject.transform.position, pickUp);
		}
		Destroy(gameObject);
	}
}
