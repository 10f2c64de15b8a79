/*
 * Advances the child particle systems by unscaled time each frame, so they keep playing when
 * Time.timeScale is slowed or zero.
 */
using UnityEngine;

public class ParticlesIgnoreTimeScale : MonoBehaviour
{
	ParticleSystem[] systems;
	void Awake()
	{
		systems = GetComponentsInChildren<ParticleSystem>();
	}
	void Update()
	{
		foreach( ParticleSystem system in systems )
			system.Simulate(Time.unscaledDeltaTime, true, false);
	}
}
