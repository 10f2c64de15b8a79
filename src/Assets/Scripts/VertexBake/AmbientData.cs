using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The current ambient's sun and the materials it lights: standard ones get its colours, vertex colour copies are made once.
/// </summary>
public class AmbientData
{
	public Light sun;
	private Dictionary<Material, Material> vcMaterials = new Dictionary<Material, Material>();

	public AmbientData(Light aSun)
	{
		sun = aSun;
	}

	public void StoreStandardMaterial(Material aMaterial)
	{
		// Needs VertexBake.currentVertexBakeData to be set.
		aMaterial.SetColor("_SkyColor", VertexBake.currentVertexBakeData.skyColor);
		aMaterial.SetColor("_ShadowColor", VertexBake.currentVertexBakeData.shadowColor);
	}

	public Material GetVCMaterial(Material aMaterial)
	{
		// One vertex colour copy per source material, shared by every mesh using it; the source is
		// left unchanged.
		if (!vcMaterials.ContainsKey(aMaterial))
		{
			Material vcMaterial = new Material(aMaterial);
			vcMaterial.name = aMaterial.name + "_VC";
			vcMaterial.shader = Shader.Find("Operation Desert Road/Vertex Color");
			vcMaterials[aMaterial] = vcMaterial;
		}
		return vcMaterials[aMaterial];
	}
}
