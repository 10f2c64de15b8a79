// Stand-in for the Unity engine: UnityEngine.Object (destroyed objects compare equal to null, Destroy, Instantiate, FindObjectsOfType) and Unity's field serialization rules.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int lastInstanceId;
		internal bool destroyed;
		readonly int instanceId = ++lastInstanceId;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }
		public override string ToString() => destroyed ? "null" : name + " (" + GetType().FullName + ")";
		public override int GetHashCode() => instanceId;
		public override bool Equals(object other) => other == null ? destroyed : ReferenceEquals(this, other);

		static bool IsNull(Object anObject) => (object)anObject == null || anObject.destroyed;
		public static bool operator ==(Object a, Object b) => IsNull(a) || IsNull(b) ? IsNull(a) && IsNull(b) : ReferenceEquals(a, b);
		public static bool operator !=(Object a, Object b) => !(a == b);
		public static implicit operator bool(Object anObject) => !IsNull(anObject);

		public static void Destroy(Object obj) => Destroy(obj, 0f);
		public static void Destroy(Object obj, float t) { if (obj) EngineLoop.pendingDestroys.Add((obj, Time.timeD + t)); }
		public static void DestroyImmediate(Object obj) { if (obj) obj.DestroyNow(); }
		/// <summary>
		/// Does nothing in this stub; Unity keeps the object's root and its hierarchy alive when a
		/// new scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) { }

		internal virtual void DestroyNow() { destroyed = true; }

		public static T Instantiate<T>(T original) where T : Object => (T)Clone(original, null, false, default, default);
		public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Clone(original, parent, false, default, default);
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => (T)Clone(original, null, true, position, rotation);

		static Object Clone(Object original, Transform parent, bool placed, Vector3 position, Quaternion rotation)
		{
			if (!original) throw new ArgumentException("The Object you want to instantiate is null.");
			if (!(original is GameObject) && !(original is Component))
			{
				Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
				Serialization.CopyFields(original, copy, new Dictionary<Object, Object>(), 0);
				copy.name = original.name + "(Clone)";
				return copy;
			}
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			GameObject root = CloneTree(source, map);
			root.name = source.name + "(Clone)";
			Transform rootTransform = root.transform;
			foreach (GameObject go in map.Keys.OfType<GameObject>())
				foreach (Component c in go.components)
					Serialization.CopyFields(c, map[c], map, 0);
			foreach (Component c in map.Values.OfType<MonoBehaviour>()) Serialization.FillDefaults(c, 0);
			rootTransform.localScale = source.transform.localScale;
			if (parent != null) rootTransform.SetParent(parent, false);
			if (placed) { rootTransform.position = position; rootTransform.rotation = rotation; }
			else if (parent != null) { rootTransform.localPosition = source.transform.localPosition; rootTransform.localRotation = source.transform.localRotation; }
			else { rootTransform.position = source.transform.position; rootTransform.rotation = source.transform.rotation; }
			root.SyncTree();
			return map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(source.name);
			copy.activeSelfValue = source.activeSelfValue;
			copy.layer = source.layer;
			copy.tag = source.tag;
			if (source.transform.GetType() != typeof(Transform)) copy.AddComponentSilently(source.transform.GetType());
			map[source] = copy;
			Transform sourceTransform = source.transform, copyTransform = copy.transform;
			map[sourceTransform] = copyTransform;
			copyTransform.localPositionValue = sourceTransform.localPositionValue;
			copyTransform.localRotationValue = sourceTransform.localRotationValue;
			copyTransform.localScaleValue = sourceTransform.localScaleValue;
			foreach (Component c in source.components)
			{
				if (c is Transform) continue;
				Component cc = (Component)Activator.CreateInstance(c.GetType(), true);
				if (c is Behaviour b) ((Behaviour)cc).enabledValue = b.enabledValue;
				cc.gameObject = copy;
				copy.components.Add(cc);
				map[c] = cc;
			}
			foreach (Transform child in sourceTransform.children)
				CloneTree(child.gameObject, map).transform.SetParent(copyTransform, false);
			return copy;
		}

		public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType(typeof(T)).Cast<T>().ToArray();
		public static Object[] FindObjectsOfType(Type type)
		{
			List<Object> found = new List<Object>();
			foreach (GameObject go in GameObject.sceneObjects)
			{
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) if (type.IsInstanceOfType(c)) found.Add(c);
			}
			return found.ToArray();
		}
	}

	// Unity's serialization rules: which fields are kept, copied by Instantiate and filled with defaults.
	internal static class Serialization
	{
		static readonly Dictionary<Type, List<FieldInfo>> fieldCache = new Dictionary<Type, List<FieldInfo>>();
		static readonly Type[] bookkeepingTypes = { typeof(object), typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(Transform) };

		static bool IsEngineType(Type type) => type.Assembly == typeof(Object).Assembly;

		internal static bool IsSerializableClass(Type type) =>
			type.IsClass && !type.IsAbstract && type != typeof(string) && !typeof(Object).IsAssignableFrom(type)
			&& type.IsDefined(typeof(SerializableAttribute), false) && !(type.Namespace ?? "").StartsWith("System");

		static bool IsListType(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

		static bool IsSerializableType(Type type)
		{
			if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type.IsValueType || typeof(Object).IsAssignableFrom(type)) return true;
			if (type.IsArray) return type.GetArrayRank() == 1 && !type.GetElementType().IsArray && IsSerializableType(type.GetElementType());
			if (IsListType(type)) return IsSerializableType(type.GetGenericArguments()[0]);
			return IsSerializableClass(type);
		}

		// Engine-defined types keep all their fields except [NonSerialized] ones; game types keep public and [SerializeField] fields of serializable types.
		internal static List<FieldInfo> Fields(Type type)
		{
			lock (fieldCache)
			{
				if (fieldCache.TryGetValue(type, out List<FieldInfo> fields)) return fields;
				fields = new List<FieldInfo>();
				for (Type t = type; t != null && Array.IndexOf(bookkeepingTypes, t) < 0; t = t.BaseType)
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					{
						if (f.IsNotSerialized || f.IsInitOnly) continue;
						if (IsEngineType(t) || ((f.IsPublic || f.IsDefined(typeof(SerializeField), true)) && IsSerializableType(f.FieldType))) fields.Add(f);
					}
				return fieldCache[type] = fields;
			}
		}

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth)
		{
			foreach (FieldInfo f in Fields(source.GetType())) f.SetValue(target, Copy(f.GetValue(source), map, depth));
		}

		static object Copy(object value, Dictionary<Object, Object> map, int depth)
		{
			if (value == null) return null;
			if (value is Object o) return map.TryGetValue(o, out Object mapped) ? mapped : o;
			Type type = value.GetType();
			if (type.IsValueType || value is string || depth > 10) return value;
			if (value is Array array)
			{
				Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(Copy(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (IsListType(type))
			{
				IList copy = (IList)Activator.CreateInstance(type);
				foreach (object item in (IList)value) copy.Add(Copy(item, map, depth + 1));
				return copy;
			}
			if (value is IDictionary dictionary && type.GetConstructor(Type.EmptyTypes) != null)
			{
				IDictionary copy = (IDictionary)Activator.CreateInstance(type);
				foreach (DictionaryEntry entry in dictionary) copy[entry.Key] = Copy(entry.Value, map, depth + 1);
				return copy;
			}
			if (IsSerializableClass(type))
			{
				object copy = Activator.CreateInstance(type, true);
				CopyFields(value, copy, map, depth + 1);
				return copy;
			}
			return value;
		}

		// After AddComponent and Instantiate no serialized string, list, array or [Serializable] class field is null.
		internal static void FillDefaults(object target, int depth)
		{
			if (depth > 7) return;
			foreach (FieldInfo f in Fields(target.GetType()))
			{
				Type type = f.FieldType;
				object value = f.GetValue(target);
				if (value == null)
				{
					if (type == typeof(string)) value = "";
					else if (type.IsArray && type.GetArrayRank() == 1) value = Array.CreateInstance(type.GetElementType(), 0);
					else if (IsListType(type) || IsSerializableClass(type)) value = Activator.CreateInstance(type, true);
					else continue;
					f.SetValue(target, value);
				}
				if (IsSerializableClass(type)) FillDefaults(value, depth + 1);
			}
		}
	}
}
