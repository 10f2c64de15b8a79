/*
 * After time seconds, detaches each particle system under the effects parent, stops its emission
 * and lets DestroyOnParticlesDone remove it once its particles finish.
 */
using UnityEngine;

public class DestroyEffect : MonoBehaviour
{
	public float time = 3f;
	void Start() {}
	void Update()
	{
		time -= Time.deltaTime;
		if (time <= 0f)
		{
			bool hasOwnParticles = false;
			var particles = gameObject.GetComponentsInChildren<ParticleSystem>();
			foreach (var particle in particles)
			{
				if (particle.gameObject == gameObject)
					hasOwnParticles = true;
				particle.gameObject.transform.parent = Effects.parentObject.transform;
				particle.gameObject.SetEmissionInChildren(false);
				particle.gameObject.AddComponent<DestroyOnParticlesDone>();
			}
			// If the root has its own particles it is now handled by DestroyOnParticlesDone, so
			// only this component is removed.
			if (!hasOwnParticles)
				Destroy(gameObject);
			else
				Destroy(this);
		}
	}
}
