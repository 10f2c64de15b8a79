// Stand-in for the Unity engine: Mesh and MeshFilter (a filter without a mesh holds a unit cube).
using System;

namespace UnityEngine
{
	public class Mesh : Object
	{
		Vector3[] vertexArray = new Vector3[0];
		public int[] triangles = new int[0];
		public Vector3[] normals = new Vector3[0];
		public Color[] colors = new Color[0];
		public Bounds bounds;

		// A copy, as in Unity.
		public Vector3[] vertices
		{
			get => (Vector3[])vertexArray.Clone();
			set { vertexArray = value; RecalculateBounds(); }
		}
		public int vertexCount => vertexArray.Length;

		public void RecalculateBounds()
		{
			bounds = vertexArray.Length > 0 ? new Bounds(vertexArray[0], Vector3.zero) : default;
			foreach (Vector3 vertex in vertexArray) bounds.Encapsulate(vertex);
		}

		// A unit cube centred on the origin: 24 vertices (4 a face), 12 triangles.
		internal static Mesh Cube()
		{
			var mesh = new Mesh { name = "Cube" };
			var vertices = new Vector3[24];
			var normals = new Vector3[24];
			var triangles = new int[36];
			for (int face = 0; face < 6; face++)
			{
				Vector3 normal = Vector3.zero;
				normal[face % 3] = face < 3 ? 1 : -1;
				Vector3 u = Vector3.zero, v;
				u[(face + 1) % 3] = 1;
				v = Vector3.Cross(normal, u);
				for (int corner = 0; corner < 4; corner++)
				{
					vertices[face * 4 + corner] = (normal + ((corner & 1) == 0 ? -u : u) + ((corner & 2) == 0 ? -v : v)) * 0.5f;
					normals[face * 4 + corner] = normal;
				}
				int[] quad = { 0, 1, 2, 2, 1, 3 };
				for (int i = 0; i < 6; i++) triangles[face * 6 + i] = face * 4 + quad[i];
			}
			mesh.vertices = vertices;
			mesh.normals = normals;
			mesh.triangles = triangles;
			return mesh;
		}

		internal Mesh Copy(string aName)
		{
			var copy = new Mesh { name = aName, triangles = (int[])triangles.Clone(), normals = (Vector3[])normals.Clone(), colors = (Color[])colors.Clone() };
			copy.vertices = (Vector3[])vertexArray.Clone();
			return copy;
		}
	}

	public class MeshFilter : Component
	{
		Mesh shared;
		[NonSerialized] bool instanced;

		public Mesh sharedMesh
		{
			get => shared ?? (shared = Mesh.Cube());
			set => shared = value;
		}

		// The filter's own copy of its mesh, made on first use.
		public Mesh mesh
		{
			get
			{
				if (!instanced) { shared = sharedMesh.Copy(sharedMesh.name + " Instance"); instanced = true; }
				return shared;
			}
			set { shared = value; instanced = true; }
		}
	}
}
