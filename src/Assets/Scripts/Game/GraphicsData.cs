/*
 * Graphics options saved with Settings; quality starts at High.
 */
using System;

[Serializable]
public class GraphicsData
{
	public enum Qualities
	{
		Low,
		High
	}

	public Qualities quality = Qualities.High;
}
