/*
 * Deals area damage to every damageable object inside a sphere, once per object, over the effect's
 * lifetime. Awake bases the lifetime and radius on the child particle systems, unless a fixed
 * radius is set. Each frame Update damages new objects in range, then shrinks damage in step with
 * the remaining lifetime, so late contacts take less. Once the lifetime runs out the object is
 * destroyed, unless it waits for its particles.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Linq;

public class AreaDamageScript : MonoBehaviour {
	public bool waitForParticlesToFinish;
	public bool useFixedRadius;
	public bool singleFrame;
	float sourceDamage = 10f;
	public int damage = 10;
	float strength = 1f;
	float sourceStrength = 1f;
	float delay;
	public bool ignorePlayers = true;
	/// <summary>
	/// Top-level objects already damaged; each is hit at most once per effect.
	/// </summary>
	public List<GameObject> damagedList;
	public float fixedRadius = 2f;
	/// <summary>
	/// Starts at the approximation from Awake and, with largestRadius set, only grows as the
	/// particles spread.
	/// </summary>
	float radius = 3f;
	public List<GameObject> excludeObjects = new List<GameObject>();
	bool largestRadius = true;
	float deltaTime;
	float lifeTime = 0.3f;
	float sourceLifeTime = 0.3f;
	float lifePercentage = 1.0f;
	// Particles
	ParticleSystem[] particles;
	Vector3 particleCenter = Vector3.zero;
	float particleHeight;
	float counterScale = 1.0f;
	// Materials and color
	Material debugMaterial;
	GameObject overlappedObject;
	GameObject controlObject;
	[HideInInspector]
	public PlayerScript playerScript;
	public AreaDamageScript() {
	}
	public void Awake() {
		damagedList = new List<GameObject>();
		sourceDamage = damage;
		sourceStrength = strength;
		// Get particles lifetime
		particles = gameObject.GetComponentsInChildren<ParticleSystem>();
		if (particles.Length > 0)
		{
			lifeTime = GetLifeTimeApproximation();
			sourceLifeTime = lifeTime;
		}
		if (useFixedRadius)
			radius = fixedRadius;
		else
			radius = GetRadius(0f);
	}
	void Update() {
		if (Game.state.paused)
			return;
		deltaTime = Time.deltaTime;
		if (delay > 0f) {
			delay -= deltaTime;
			return;
		}
		if (lifeTime <= 0f) {
			if (!waitForParticlesToFinish)
				Destroy(gameObject);
		}
		else
		{
			Vector3 position = gameObject.transform.position;
			// Each overlapping collider is traced up to its top Damageable parent, so an object
			// with several colliders counts once.
			Collider[] colliders = Physics.OverlapSphere(position, radius);
			int count = colliders.Length - 1;
			for (int i = count; i >= 0; i--)
			{
				overlappedObject = colliders[i].gameObject;
				controlObject = Utils.FindTopParentWithTag(overlappedObject, "Damageable");
				if (ignorePlayers && controlObject.layer == (int)Players.layer)
					continue;
				if (damagedList.Contains(controlObject) || excludeObjects.Contains(controlObject))
					continue;
				Damage.Object(controlObject, playerScript, damage);
				damagedList.Add(controlObject);
			}
		}

		lifeTime -= deltaTime;
		lifePercentage = lifeTime/sourceLifeTime;
		// Linear decay: with damage 10 over 0.3 s, after 0.15 s the fraction is 0.5 and damage
		// becomes 5.
		damage = Mathf.RoundToInt(sourceDamage * lifePercentage);
		strength = sourceStrength * lifePercentage;
		if (useFixedRadius)
			radius = fixedRadius;
		else
			radius = GetRadius(radius);

		// Entries for objects destroyed since the last frame compare as null in Unity and are
		// dropped.
		var actualList = new List<GameObject>();
		foreach (var damaged in damagedList)
		{
			if (damaged != null)
				actualList.Add(damaged);
		}
		damagedList = new List<GameObject>(actualList);

		// A single-frame blast damages once, then ends its lifetime so the next frame destroys it.
		if (useFixedRadius && singleFrame)
		{
			damage = 0;
			lifeTime = 0f;
		}
	}
	void OnDrawGizmos()
	{
		if (AreaDamage.areaDamageDebug)
			Gizmos.DrawWireSphere(gameObject.transform.position, radius);
	}
	/// <summary>
	/// Example: a largest start delay of 0.1 and a largest lifetime of 0.5 give 0.6 s.
	/// </summary>
	float GetLifeTimeApproximation()
	{
		float delayMax = 0f;
		float durationMax = 0f;
		float lifeMax = 0f;
		foreach (var particle in particles)
		{
			if (particle.startDelay > delayMax)
				delayMax = particle.startDelay;
			if (particle.duration > durationMax)
				durationMax = particle.duration;
			if (particle.startLifetime > lifeMax)
				lifeMax = particle.startLifetime;
		}
		return delayMax + lifeMax;
	}
	/// <summary>
	/// Each system's radius is its bounds' extents length; half of the largest is used. Example:
	/// extents (2, 1, 2) give length 3 and a radius of 1.5. With largestRadius set the result is at
	/// least aRadius, and with no particle systems it is aRadius itself.
	/// </summary>
	float GetRadius(float aRadius)
	{
		float defaultRadius = aRadius;
		float biggestRadius = 0f;
		float particleRadius = 0f;
		particleHeight = 0.01f;
		particleCenter = Vector3.zero;
		foreach (var particle in particles)
		{
			Bounds bounds = particle.GetComponent<Renderer>().bounds;
			particleCenter += bounds.center;
			
			float particleRadiusX = bounds.extents.x * counterScale;
			if (bounds.extents.y > particleHeight)
				particleHeight = Mathf.Max(0.01f, bounds.extents.y);
			float particleRadiusZ = bounds.extents.z * counterScale;
			particleRadius = particleRadiusX + particleRadiusZ;
			particleRadius = bounds.extents.magnitude * counterScale;
			if (particleRadius > biggestRadius)
				biggestRadius = particleRadius;
		}
		particleCenter /= particles.Length;
		if (largestRadius)
		{
			if (biggestRadius > 0f && biggestRadius * 0.5f > defaultRadius)
				return biggestRadius * 0.5f;
			else
				return defaultRadius;
		}
		else
			return biggestRadius * 0.5f;
	}
}
