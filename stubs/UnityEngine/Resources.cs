// Stand-in for the Unity engine: Resources and TextAsset. Data files come from the output's Resources/ folder, prefabs from what the host registers; missing art gives blank placeholders.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine
{
	public class TextAsset : Object
	{
		public byte[] bytes { get; }
		public string text => new StreamReader(new MemoryStream(bytes), Encoding.UTF8).ReadToEnd();
		internal TextAsset() { bytes = new byte[0]; }
		internal TextAsset(byte[] someBytes, string aName) { bytes = someBytes; name = aName; }
		public override string ToString() => text;
	}

	public class AsyncOperation : YieldInstruction { }

	public static class Resources
	{
		static readonly Dictionary<string, Object> assets = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase), placeholders = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
		static string Root => Path.Combine(AppContext.BaseDirectory, "Resources");

		// Host side: registers an asset under a Resources path; a GameObject's hierarchy leaves the scene.
		public static void AddAsset(string path, Object asset)
		{
			assets[path] = asset;
			if (asset is GameObject go) MarkAsset(go.transform);
		}

		static void MarkAsset(Transform t)
		{
			t.gameObject.isAsset = true;
			GameObject.sceneObjectsDirty = true;
			foreach (Transform child in t.children) MarkAsset(child);
		}

		internal static void Reset()
		{
			foreach (Object asset in assets.Values.Concat(placeholders.Values)) DestroyAsset(asset);
			assets.Clear();
			placeholders.Clear();
		}

		static void DestroyAsset(Object asset)
		{
			asset.destroyed = true;
			if (asset is GameObject go) foreach (Transform child in go.transform.children) DestroyAsset(child.gameObject);
		}

		public static Object Load(string path) => Load(path, typeof(Object));
		public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (assets.TryGetValue(path, out Object asset) && asset) return Typed(asset, systemTypeInstance);
			string file = FindFile(path);
			if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset))) return ReadFile(file);
			if (systemTypeInstance == typeof(Object) || systemTypeInstance == typeof(TextAsset) || systemTypeInstance.IsAbstract || typeof(Component).IsAssignableFrom(systemTypeInstance)) return null;
			string key = path + ":" + systemTypeInstance.Name, name = Path.GetFileName(path);
			if (placeholders.TryGetValue(key, out Object known)) return known;
			// Where Unity returns null for a path with no asset, this stub makes a blank object of
			// the asked type, kept per path and type so repeated loads give the same object.
			Object placeholder = systemTypeInstance == typeof(GameObject) ? new GameObject(name) : (Object)Activator.CreateInstance(systemTypeInstance, true);
			placeholder.name = name;
			if (placeholder is GameObject go) MarkAsset(go.transform);
			return placeholders[key] = placeholder;
		}

		public static T[] LoadAll<T>(string path) where T : Object => LoadAll(path, typeof(T)).Cast<T>().ToArray();
		public static Object[] LoadAll(string path) => LoadAll(path, typeof(Object));
		public static Object[] LoadAll(string path, Type systemTypeInstance)
		{
			string prefix = path.TrimEnd('/') + "/";
			List<Object> found = assets.Where(a => a.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase) && a.Value).OrderBy(a => a.Key, StringComparer.Ordinal)
				.Select(a => Typed(a.Value, systemTypeInstance)).Where(a => a != null).ToList();
			string folder = FindPath(path);
			if (folder != null && Directory.Exists(folder) && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
				found.AddRange(Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).Select(ReadFile));
			return found.ToArray();
		}

		/// <summary>
		/// Unloads nothing, unlike Unity, which frees assets that are no longer referenced.
		/// </summary>
		public static AsyncOperation UnloadUnusedAssets() => new AsyncOperation();
		/// <summary>
		/// An empty body here, while Unity frees the asset's memory.
		/// </summary>
		public static void UnloadAsset(Object assetToUnload) { }

		static Object Typed(Object asset, Type type) => type.IsInstanceOfType(asset) ? asset : asset is GameObject go && typeof(Component).IsAssignableFrom(type) ? go.GetComponent(type) : null;

		static TextAsset ReadFile(string file) => new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));

		// The file at a Resources path given without its extension (names matched ignoring case, as Unity does).
		static string FindFile(string path)
		{
			string folder = FindPath(Path.GetDirectoryName(path));
			if (folder == null || !Directory.Exists(folder)) return null;
			string name = Path.GetFileName(path);
			return Directory.GetFiles(folder).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal)
				.FirstOrDefault(f => string.Equals(Path.GetFileNameWithoutExtension(f), name, StringComparison.OrdinalIgnoreCase) || string.Equals(Path.GetFileName(f), name, StringComparison.OrdinalIgnoreCase));
		}

		static string FindPath(string path)
		{
			string current = Root;
			foreach (string part in (path ?? "").Split('/', '\\'))
			{
				if (part.Length == 0) continue;
				if (!Directory.Exists(current)) return null;
				current = Directory.GetDirectories(current).FirstOrDefault(d => string.Equals(Path.GetFileName(d), part, StringComparison.OrdinalIgnoreCase));
				if (current == null) return null;
			}
			return current;
		}
	}
}
