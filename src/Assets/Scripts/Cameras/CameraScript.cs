using UnityEngine;

/// <summary>
/// Follows the target at offset (sourceOffset keeps the starting one) looking at it, and shakes, the shake decaying over time.
/// </summary>
public class CameraScript : MonoBehaviour
{
	public Transform target;
	public Vector3 offset = new Vector3(0, 10, -10);
	[ReadOnly] public Vector3 sourceOffset;
	public float followSpeed = 5;
	public float shake;
	public float shakeStrength = 0.1f;
	public float shakeDecay = 2;
	private Vector3 position;

	private void Awake()
	{
		// Taken in Awake, before any change to offset.
		sourceOffset = offset;
	}

	// Puts the camera at once where it follows the target from, moved by anOffset
	public void InstaSet(Vector3 anOffset)
	{
		// This skips the smoothing. The target must already be set.
		position = target.position + offset + anOffset;
		UpdateTransform();
	}

	private void LateUpdate()
	{
		if (target == null) return;
		// unscaled, so the camera keeps moving in the slow motion of special attacks
		float deltaTime = Time.unscaledDeltaTime;
		// The Min keeps the lerp from overshooting on long frames: speed 5 at 0.25 s would give
		// 1.25.
		position = Vector3.Lerp(position, target.position + offset, Mathf.Min(1, followSpeed * deltaTime));
		// Linear decay: shake 1 with decay 2 is gone after 0.5 s.
		shake = Mathf.Max(0, shake - shakeDecay * deltaTime);
		UpdateTransform();
	}

	private void UpdateTransform()
	{
		transform.position = position + Random.insideUnitSphere * shake * shakeStrength;
		transform.LookAt(target);
	}
}
