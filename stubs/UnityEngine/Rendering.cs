// Stand-in for the Unity engine: Renderer, MeshRenderer, Material, Shader, Texture, Sprite, Light, Camera, RenderSettings, Gizmos. Nothing is drawn; materials keep their name, shader, colours, floats and texture.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Renderer : Component
	{
		public bool enabled { get; set; } = true;
		Material[] materialList = new Material[0];
		[NonSerialized] Material instance;

		// Copied on read and write: Instantiate copies the array reference to the clone.
		public Material[] sharedMaterials { get => (Material[])materialList.Clone(); set => materialList = value == null ? new Material[0] : (Material[])value.Clone(); }
		public Material sharedMaterial
		{
			get => materialList.Length > 0 ? materialList[0] : null;
			set { Material[] list = materialList.Length > 0 ? (Material[])materialList.Clone() : new Material[1]; list[0] = value; materialList = list; }
		}
		// Like Unity: the first read of .material makes this renderer its own copy.
		public Material material
		{
			get
			{
				Material shared = sharedMaterial;
				if (shared != null && !ReferenceEquals(shared, instance))
					sharedMaterial = instance = new Material(shared) { name = shared.name + " (Instance)" };
				return sharedMaterial;
			}
			set { sharedMaterial = instance = value; }
		}
		// The world box around the MeshFilter's mesh bounds (a unit cube if none), like the colliders' boxes.
		public Bounds bounds
		{
			get
			{
				MeshFilter filter = GetComponent<MeshFilter>();
				Bounds local = filter != null ? filter.sharedMesh.bounds : new Bounds(Vector3.zero, Vector3.one), world = default;
				for (int i = 0; i < 8; i++)
				{
					Vector3 point = new Vector3((i & 1) == 0 ? local.min.x : local.max.x, (i & 2) == 0 ? local.min.y : local.max.y, (i & 4) == 0 ? local.min.z : local.max.z);
					for (Transform t = transform; t != null; t = t.parent) point = t.localPosition + t.localRotation * Vector3.Scale(t.localScale, point);
					if (i == 0) world = new Bounds(point, Vector3.zero); else world.Encapsulate(point);
				}
				return world;
			}
		}
	}

	public class MeshRenderer : Renderer { }

	public class Shader : Object
	{
		static readonly Dictionary<string, Shader> shaders = new Dictionary<string, Shader>();
		public static Shader Find(string aName)
		{
			if (!shaders.TryGetValue(aName, out Shader shader) || shader == null)
				shaders[aName] = shader = new Shader { name = aName };
			return shader;
		}
	}

	public class Material : Object
	{
		public Shader shader;
		public Texture mainTexture;
		public Vector2 mainTextureOffset;
		Dictionary<string, Color> colors = new Dictionary<string, Color>();
		Dictionary<string, float> floats = new Dictionary<string, float>();

		internal Material() { }
		public Material(Shader aShader) { shader = aShader; }
		public Material(Material aSource)
		{
			name = aSource.name;
			shader = aSource.shader;
			mainTexture = aSource.mainTexture;
			mainTextureOffset = aSource.mainTextureOffset;
			colors = new Dictionary<string, Color>(aSource.colors);
			floats = new Dictionary<string, float>(aSource.floats);
		}
		public void SetColor(string aName, Color aColor) => colors[aName] = aColor;
		public Color GetColor(string aName) => colors.TryGetValue(aName, out Color value) ? value : default;
		public void SetFloat(string aName, float aValue) => floats[aName] = aValue;
		public float GetFloat(string aName) => floats.TryGetValue(aName, out float value) ? value : 0f;
	}

	public class Texture : Object { }

	public class Sprite : Object
	{
		internal Sprite() { }
	}

	public enum LightType { Spot, Directional, Point, Area }

	// A light only holds its type; a directional light shines along transform.forward.
	public class Light : Behaviour
	{
		public LightType type = LightType.Point;
	}

	public class Camera : Behaviour
	{
		public float fieldOfView = 60f;

		// A ray from the camera's position through the screen point, by the vertical field of view over Screen.width x Screen.height.
		public Ray ScreenPointToRay(Vector3 aPosition)
		{
			float height = Mathf.Tan(fieldOfView * 0.5f * Mathf.Deg2Rad), aspect = (float)Screen.width / Screen.height;
			Vector3 direction = new Vector3((aPosition.x / Screen.width * 2f - 1f) * height * aspect, (aPosition.y / Screen.height * 2f - 1f) * height, 1f);
			return new Ray(transform.position, transform.rotation * direction);
		}
	}

	public static class RenderSettings
	{
		public static Color ambientLight = new Color(0.2f, 0.2f, 0.2f, 1f);
	}

	public static class Gizmos
	{
		public static void DrawWireSphere(Vector3 aCenter, float aRadius) { }
	}
}
