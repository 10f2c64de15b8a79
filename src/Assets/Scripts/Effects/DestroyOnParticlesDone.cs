/*
 * Turns off looping on all child particle systems, including inactive ones. Destroys the object
 * once every system is neither alive nor holding particles and each RandomAudioClip found at Awake
 * has been destroyed.
 */
using UnityEngine;

public class DestroyOnParticlesDone : MonoBehaviour {
	ParticleSystem[] systems;
	RandomAudioClip[] randomAudioClips;
	public DestroyOnParticlesDone() {
	}
	public void Awake() {
		systems = gameObject.GetComponentsInChildren<ParticleSystem>(true);
		foreach (var system in systems)
			system.loop = false;
		randomAudioClips = gameObject.GetComponentsInChildren<RandomAudioClip>();
	}
	void Update()
	{
		foreach (var particle in systems)
		{
			if (particle.IsAlive() || particle.particleCount > 0)
				return;
		}
		foreach (var audio in randomAudioClips)
		{
			// A destroyed clip compares as null; any surviving one delays removal.
			if (audio != null)
				return;
		}
		Destroy(gameObject);
		return;
	}
}
