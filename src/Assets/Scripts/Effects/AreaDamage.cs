/*
 * Creates or finds the shared _Effects holder once, on first use of the class, and holds the flag
 * that draws damage radii in the editor.
 */
using UnityEngine;

public static class AreaDamage
{
	public static int areaDamageCounter;
	public static GameObject areaDamageHolder;
	public static bool areaDamageDebug = true;
	static AreaDamage()
	{
		GameObject parentFind = GameObject.Find("_Effects");
		if (parentFind == null)
			areaDamageHolder = new GameObject("_Effects");
		else
			areaDamageHolder = parentFind;
	}
}
