/*
 * Scrolls the left and right track textures by the distance the object moved since the last frame,
 * in edit mode as well. The offset is applied to the shared materials, so every renderer using
 * them scrolls too.
 */
using UnityEngine;

[ExecuteInEditMode]
public class AnimatedTracks : MonoBehaviour
{
	public GameObject trackLeft;
	public GameObject trackRight;
	public float offsetMultiplier = 0.5f;
	Material trackLeftMaterial;
	Material trackRightMaterial;
	Vector3 previousPosition;
	void Start()
	{
		trackLeftMaterial = trackLeft.GetComponent<Renderer>().sharedMaterial;
		trackRightMaterial = trackRight.GetComponent<Renderer>().sharedMaterial;
		previousPosition = gameObject.transform.position;
	}
	void Update()
	{
		// The full 3D distance is used, with its sign taken from z alone. Example: moving 2 units
		// toward −z with multiplier 0.5 shifts V by −1.
		float distance = Vector3.Distance(gameObject.transform.position, previousPosition);
		if (gameObject.transform.position.z < previousPosition.z)
			distance *= -1f;
		trackLeftMaterial.mainTextureOffset += new Vector2(0, distance*offsetMultiplier);
		trackRightMaterial.mainTextureOffset += new Vector2(0, distance*offsetMultiplier);
		previousPosition = gameObject.transform.position;
	}
}
