/*
 * Waits a set number of frames, then turns on emission in the children and removes itself.
 */
using UnityEngine;

public class ParticlesHoldEmission : MonoBehaviour
{
	public int framesUntilEmission = 1;
	void Update()
	{
		// With framesUntilEmission 1, the first Update only counts down and the second turns
		// emission on.
		if (framesUntilEmission == 0)
		{
			gameObject.SetEmissionInChildren(true);
			Destroy(this);
		}
		framesUntilEmission--;
	}
}
