using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Blinks the Graphic on its object a number of times, then leaves it shown.
/// </summary>
public class XTweenBlink : XTweener
{
	public int blinks = 2;
	private Graphic graphic;

	private void Awake()
	{
		graphic = GetComponent<Graphic>();
	}

	protected override void Tween(float aFactor)
	{
		// With blinks 2 the graphic is hidden in the first half of each cycle, shown from 0.25 to
		// 0.5 and 0.75 on; factor 1 always shows it.
		graphic.enabled = aFactor >= 1 || Mathf.Repeat(aFactor * blinks, 1) >= 0.5f;
	}
}
