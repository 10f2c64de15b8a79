/*
 * Gameplay options saved with Settings; XLocalization reads language to pick its file.
 */
using System;

[Serializable]
public class GameSpecificsData
{
	public bool tutorials = true;
	public bool gore = true;
	public string language = "English";
}
