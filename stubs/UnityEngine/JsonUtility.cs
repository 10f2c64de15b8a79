// Stand-in for the Unity engine: JsonUtility.FromJson (public and [SerializeField] fields by name, enums as numbers or names).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Reflection;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace UnityEngine
{
	public static class JsonUtility
	{
		public static T FromJson<T>(string json)
		{
			// Unity refuses a MonoBehaviour or ScriptableObject type here and points to
			// FromJsonOverwrite; this stub constructs any type, even one with only a private
			// constructor.
			object result = Activator.CreateInstance(typeof(T), true);
			Read(JsonNode.Parse(json), result);
			return (T)result;
		}

		static void Read(JsonNode node, object target)
		{
			if (!(node is JsonObject json)) return;
			foreach (FieldInfo f in Fields(target.GetType()))
				if (json.TryGetPropertyValue(f.Name, out JsonNode value)) f.SetValue(target, ReadValue(value, f.FieldType, f.GetValue(target)));
		}

		static object ReadValue(JsonNode node, Type type, object existing)
		{
			if (node == null) return type.IsValueType ? Activator.CreateInstance(type) : null;
			if (type == typeof(string)) return node.GetValue<object>().ToString();
			if (type.IsEnum) return Enum.ToObject(type, node.GetValueKind() == JsonValueKind.String ? Enum.Parse(type, node.GetValue<string>()) : node.GetValue<long>());
			if (type == typeof(bool)) return node.GetValue<bool>();
			if (type.IsPrimitive) return System.Convert.ChangeType(node.GetValue<double>(), type, CultureInfo.InvariantCulture);
			if (node is JsonArray array)
			{
				Type elementType = type.IsArray ? type.GetElementType() : type.GetGenericArguments()[0];
				IList list = (IList)Activator.CreateInstance(typeof(List<>).MakeGenericType(elementType));
				foreach (JsonNode item in array) list.Add(ReadValue(item, elementType, null));
				if (!type.IsArray) return list;
				Array result = Array.CreateInstance(elementType, list.Count);
				list.CopyTo(result, 0);
				return result;
			}
			object obj = existing != null && !(existing is Object) ? existing : Activator.CreateInstance(type, true);
			Read(node, obj);
			return obj;
		}

		// Engine structs (Vector3, Color...) by their public fields; the game's classes by Unity's serialization rules.
		static IEnumerable<FieldInfo> Fields(Type type) => type.IsValueType && type.Assembly == typeof(Object).Assembly ? type.GetFields(BindingFlags.Instance | BindingFlags.Public) : Serialization.Fields(type);
	}
}
