using UnityEngine;

/// <summary>
/// Base of the interface tweens: restarts each time it is enabled, runs over duration in unscaled time and jumps to its end when disabled.
/// </summary>
public abstract class XTweener : MonoBehaviour
{
	public float duration = 0.5f;
	protected float time;

	private void OnEnable()
	{
		time = 0;
		Tween(0);
	}

	private void Update()
	{
		// Unscaled time keeps tweens moving while Game.Pause holds timeScale at 0; disabling
		// mid-way snaps to factor 1.
		time += Time.unscaledDeltaTime;
		Tween(Mathf.Clamp01(time / duration));
	}

	private void OnDisable()
	{
		Tween(1);
	}

	protected abstract void Tween(float aFactor);
}
