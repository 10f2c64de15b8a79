/*
 * Copies Level.currentLevel every frame so the inspector shows it.
 */
using UnityEngine;

public class LevelScript : MonoBehaviour
{
	[ReadOnly] public LevelData currentLevel;

	private void Update()
	{
		currentLevel = Level.currentLevel;
	}
}
