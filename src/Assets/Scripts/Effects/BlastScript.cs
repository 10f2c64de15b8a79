/*
 * Moves the object along the forward direction it has at Start, by maxOffset over
 * timeToEndPosition, with a sine ease-out. Example: halfway through, sin(π/4) ≈ 0.71 gives about
 * 7.1 of 10 units.
 */
using UnityEngine;

[ExecuteInEditMode]
public class BlastScript : MonoBehaviour {
	public float timeToEndPosition = 0.2f;
	public float maxOffset = 10f;
	public Vector3 direction = Vector3.up;
	float timer;
	Vector3 sourcePosition;
	public BlastScript() {
	}
	void Start()
	{
		// The inspector direction is replaced by the forward direction at start.
		direction = gameObject.transform.forward;
		sourcePosition = gameObject.transform.position;
	}
	void Update()
	{
		timer = Mathf.Min(timeToEndPosition, timer+Time.deltaTime);
		var t = timer/timeToEndPosition;
		t = Mathf.Sin(t*Mathf.PI*0.5f);
		gameObject.transform.position = sourcePosition + direction * maxOffset * t;
	}
}
