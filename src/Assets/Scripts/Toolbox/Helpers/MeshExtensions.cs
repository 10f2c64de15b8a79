using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The vertex bake on a mesh: neighbours from its triangles, sky light and sun shadow per vertex (tested with Physics.Raycast against the VertexBake layer) and blur.
/// </summary>
public static class MeshExtensions
{
	/// <summary>
	/// Maps each vertex index used by a triangle to the other vertices sharing a triangle with it,
	/// without duplicates or itself.
	/// </summary>
	public static Dictionary<int, List<int>> BuildAdjacentVerticesTable(this Mesh aMesh)
	{
		Dictionary<int, List<int>> adjacentVertices = new Dictionary<int, List<int>>();
		int[] triangles = aMesh.triangles;
		for (int i = 0; i < triangles.Length; i++)
		{
			int vertex = triangles[i];
			if (!adjacentVertices.ContainsKey(vertex))
			{
				adjacentVertices[vertex] = new List<int>();
			}
			// First index of this triangle: i = 7 gives 6, so j runs 6 to 8.
			int triangle = i - i % 3;
			for (int j = triangle; j < triangle + 3; j++)
			{
				if (triangles[j] != vertex && !adjacentVertices[vertex].Contains(triangles[j]))
				{
					adjacentVertices[vertex].Add(triangles[j]);
				}
			}
		}
		return adjacentVertices;
	}

	// Share of the sky samples (weighted by facing) each vertex sees unblocked
	public static void GetSkyLightIntensity(this Mesh aMesh, float[] anIntensity, Transform aTransform, List<Vector3> aSamples)
	{
		Vector3[] vertices, normals;
		GetWorldVertices(aMesh, aTransform, out vertices, out normals);
		RaycastHit hit;
		for (int i = 0; i < vertices.Length; i++)
		{
			float total = 0, open = 0;
			foreach (Vector3 sample in aSamples)
			{
				float facing = Vector3.Dot(sample, normals[i]);
				if (facing <= 0) continue;
				total += facing;
				// The ray starts 0.01 off the surface so it does not hit its own face; only
				// VertexBake objects within 1000 block it.
				if (!Physics.Raycast(new Ray(vertices[i] + normals[i] * 0.01f, sample), out hit, 1000, BakeLayerMask())) open += facing;
			}
			anIntensity[i] = total > 0 ? open / total : 0;
		}
	}

	// 1 where the sun (shining along aLightDirection) reaches the vertex, 0 in shadow
	public static void GetShadowIntensity(this Mesh aMesh, float[] anIntensity, Transform aTransform, Vector3 aLightDirection)
	{
		Vector3[] vertices, normals;
		GetWorldVertices(aMesh, aTransform, out vertices, out normals);
		Vector3 toSun = -aLightDirection.normalized;
		RaycastHit hit;
		for (int i = 0; i < vertices.Length; i++)
		{
			// A vertex facing away from the sun is in shadow without a ray.
			bool lit = Vector3.Dot(toSun, normals[i]) > 0 && !Physics.Raycast(new Ray(vertices[i] + normals[i] * 0.01f, toSun), out hit, 1000, BakeLayerMask());
			anIntensity[i] = lit ? 1 : 0;
		}
	}

	// Moves each colour toward the average of its neighbours by aBlurAmount (0..1)
	public static void BlurVertexColors(this Mesh aMesh, Color[] aColors, Dictionary<int, List<int>> anAdjacentLookUp, float aBlurAmount)
	{
		// Reads from a copy so neighbours blurred earlier in this pass do not feed later ones.
		Color[] sourceColors = (Color[])aColors.Clone();
		foreach (KeyValuePair<int, List<int>> vertex in anAdjacentLookUp)
		{
			if (vertex.Value.Count == 0) continue;
			Color average = Color.clear;
			foreach (int neighbour in vertex.Value)
			{
				average += sourceColors[neighbour];
			}
			aColors[vertex.Key] = Color.Lerp(sourceColors[vertex.Key], average / vertex.Value.Count, aBlurAmount);
		}
	}

	private static int BakeLayerMask()
	{
		return 1 << LayerMask.NameToLayer("VertexBake");
	}

	// World positions of the vertices and their normals from the world triangles
	private static void GetWorldVertices(Mesh aMesh, Transform aTransform, out Vector3[] aVertices, out Vector3[] aNormals)
	{
		// A copy of the mesh data, so transforming it in place leaves the mesh unchanged.
		aVertices = aMesh.vertices;
		aNormals = new Vector3[aVertices.Length];
		int[] triangles = aMesh.triangles;
		for (int i = 0; i < aVertices.Length; i++)
		{
			aVertices[i] = aTransform.TransformPoint(aVertices[i]);
		}
		// Each vertex sums the unit normals of its triangles; a vertex in none stays zero.
		for (int i = 0; i < triangles.Length; i += 3)
		{
			Vector3 normal = Vector3.Cross(aVertices[triangles[i + 1]] - aVertices[triangles[i]], aVertices[triangles[i + 2]] - aVertices[triangles[i]]).normalized;
			for (int j = i; j < i + 3; j++)
			{
				aNormals[triangles[j]] += normal;
			}
		}
		for (int i = 0; i < aNormals.Length; i++)
		{
			aNormals[i] = aNormals[i].normalized;
		}
	}
}
