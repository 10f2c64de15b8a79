using UnityEngine;

/// <summary>
/// Scales its object in from zero to its own scale.
/// </summary>
public class XTweenScale : XTweener
{
	private Vector3 scale;

	private void Awake()
	{
		scale = transform.localScale;
	}

	protected override void Tween(float aFactor)
	{
		// Eases out: at factor 0.5 the scale is already about 0.71 of full.
		transform.localScale = scale * Mathf.Sin(aFactor * Mathf.PI * 0.5f);
	}
}
