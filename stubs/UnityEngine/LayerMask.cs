// Stand-in for the Unity engine: LayerMask and the project's layer names (its TagManager is not shipped).
using System;

namespace UnityEngine
{
	[Serializable]
	public struct LayerMask
	{
		/// <summary>
		/// Fixed names instead of the project's layer settings, so layer numbers 19 to 31 read as
		/// unnamed.
		/// </summary>
		static readonly string[] names = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "", "Buildings", "Players", "Enemies", "Projectiles", "PickUps", "PlayerSelect", "Civilians", "FriendlySoldiers", "EnemySoldiers", "Destructibles", "VertexBake" };
		int m_Mask;
		public int value { get => m_Mask; set => m_Mask = value; }
		public static implicit operator int(LayerMask mask) => mask.m_Mask;
		public static implicit operator LayerMask(int intVal) => new LayerMask { m_Mask = intVal };
		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : Array.IndexOf(names, layerName);
		public static string LayerToName(int layer) => layer >= 0 && layer < names.Length ? names[layer] : "";
	}
}
