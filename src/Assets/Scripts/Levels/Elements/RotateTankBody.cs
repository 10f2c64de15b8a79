/*
 * Turns body to face the direction its object moves across the ground plane, easing toward that
 * direction each frame. It holds excludeChild at its starting world rotation so that child does
 * not turn with the body. ExecuteInEditMode makes this run in the editor as well.
 */
using UnityEngine;

[ExecuteInEditMode]
public class RotateTankBody : MonoBehaviour
{
	public GameObject body;
	public GameObject excludeChild;
	private Vector3 previousPosition;
	private Quaternion sourceRotation;
	public float orientationMultiplier = 30;

	void Start()
	{
		previousPosition = this.gameObject.transform.position.SetY(0f);
		if (excludeChild != null)
		{
			sourceRotation = excludeChild.transform.rotation;
		}
	}

	void Update()
	{
		if (body == null)
		{
			return;
		}

		float distance = Vector3.Distance(previousPosition, this.gameObject.transform.position.SetY(0f));

		// previousPosition only advances after a turn, so small moves add up until together they
		// reach 0.1 units.
		if (distance < 0.1f)
		{
			return;
		}

		Vector3 direction = (this.gameObject.transform.position.SetY(0f) - previousPosition).normalized;
		Vector3 lerpedDirection = Vector3.Lerp(body.transform.forward, direction, Mathf.Min(1f, orientationMultiplier * Time.deltaTime));

		body.transform.rotation = Quaternion.LookRotation(lerpedDirection);

		if (excludeChild != null)
		{
			excludeChild.transform.rotation = sourceRotation;
		}

		previousPosition = this.gameObject.transform.position.SetY(0f);
	}
}
