// Stand-in for the Unity engine: GameObject (components, activation with Awake/OnEnable/OnDisable, lookups, Find).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// Objects hold their components in a list whose first entry is always the Transform, and are
	/// tracked in creation order for the loop. SetActive and AddComponent run Sync, which brings
	/// each component's Awake, OnEnable and OnDisable in line with activeInHierarchy. DestroyNow
	/// first disables, then sends OnDestroy down the whole subtree before marking it destroyed.
	/// </summary>
	public sealed class GameObject : Object
	{
		static readonly List<GameObject> liveObjects = new List<GameObject>();
		internal static bool sceneObjectsDirty;
		// Live scene (non-asset) GameObjects in creation order.
		internal static List<GameObject> sceneObjects
		{
			get
			{
				if (sceneObjectsDirty) { liveObjects.RemoveAll(go => go.destroyed || go.isAsset); sceneObjectsDirty = false; }
				return liveObjects;
			}
		}

		internal readonly List<Component> components = new List<Component>();
		internal bool isAsset;
		internal bool activeSelfValue = true;
		/// <summary>
		/// Any int is kept here, while Unity only accepts layers 0 to 31.
		/// </summary>
		public int layer;
		/// <summary>
		/// Any string is accepted here, while Unity throws for a tag that is not defined.
		/// </summary>
		public string tag = "Untagged";
		public Transform transform { get; private set; }

		public GameObject() : this("New Game Object") { }
		public GameObject(string name, params Type[] components)
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			this.components.Add(transform);
			liveObjects.Add(this);
			foreach (Type type in components) AddComponent(type);
		}

		public GameObject gameObject => this;
		public bool activeSelf => activeSelfValue;
		public bool activeInHierarchy => activeSelfValue && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);

		public void SetActive(bool value)
		{
			if (activeSelfValue == value) return;
			activeSelfValue = value;
			SyncTree();
		}

		// Brings every component of this object and its children in line with their activity (Awake, OnEnable, OnDisable).
		internal void SyncTree()
		{
			Sync();
			foreach (Transform child in transform.children.ToArray()) child.gameObject.SyncTree();
		}

		internal void Sync()
		{
			if (destroyed) return;
			if (!activeInHierarchy) foreach (Component c in components) if (c is MonoBehaviour m) Coroutine.StopAll(m);
			foreach (Component c in components.ToArray()) c.Sync();
		}

		public T AddComponent<T>() where T : Component => (T)AddComponent(typeof(T));
		public Component AddComponent(Type componentType)
		{
			foreach (RequireComponent require in componentType.GetCustomAttributes(typeof(RequireComponent), true))
				foreach (Type type in new[] { require.m_Type0, require.m_Type1, require.m_Type2 })
					if (type != null && GetComponent(type) == null) AddComponent(type);
			Component component = AddComponentSilently(componentType);
			if (component is MonoBehaviour) Serialization.FillDefaults(component, 0);
			component.Sync();
			return component;
		}

		internal Component AddComponentSilently(Type componentType)
		{
			Component component = (Component)Activator.CreateInstance(componentType, true);
			component.gameObject = this;
			if (component is Transform newTransform)
			{
				Transform old = transform;
				newTransform.localPositionValue = old.localPositionValue;
				newTransform.localRotationValue = old.localRotationValue;
				newTransform.localScaleValue = old.localScaleValue;
				newTransform.children.AddRange(old.children);
				foreach (Transform child in old.children) child.parentValue = newTransform;
				newTransform.parentValue = old.parentValue;
				if (old.parentValue != null) old.parentValue.children[old.parentValue.children.IndexOf(old)] = newTransform;
				components[0] = transform = newTransform;
				old.destroyed = true;
			}
			else components.Add(component);
			return component;
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			List<GameObject> all = new List<GameObject>();
			Collect(all);
			foreach (GameObject go in all) foreach (Component c in go.components.ToArray()) c.SendDisable();
			foreach (GameObject go in all) foreach (Component c in go.components.ToArray()) if (c.awoken) c.Send("OnDestroy");
			if (transform.parentValue != null) transform.parentValue.children.Remove(transform);
			foreach (GameObject go in all)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.Forget();
			}
			sceneObjectsDirty = true;
		}

		void Collect(List<GameObject> all)
		{
			all.Add(this);
			foreach (Transform child in transform.children) child.gameObject.Collect(all);
		}

		// Calls the named method (private ones too) on every script of this object, with anArgument if it takes one.
		internal void SendToScripts(string message, object anArgument)
		{
			foreach (Component c in components.ToArray()) if (c is MonoBehaviour && !c.destroyed) c.Send(message, anArgument);
		}

		public Component GetComponent(Type type) => components.FirstOrDefault(type.IsInstanceOfType);
		public T GetComponent<T>() => (T)(object)GetComponent(typeof(T));
		public T[] GetComponents<T>() => components.OfType<T>().ToArray();
		public T GetComponentInChildren<T>(bool includeInactive = false) => GetComponentsInChildren<T>(includeInactive).FirstOrDefault();
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => GetComponentsInChildren(typeof(T), includeInactive).Cast<T>().ToArray();
		public Component[] GetComponentsInChildren(Type type, bool includeInactive = false)
		{
			List<Component> found = new List<Component>();
			CollectComponents(type, includeInactive, found);
			return found.ToArray();
		}

		void CollectComponents(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy) return;
			found.AddRange(components.Where(type.IsInstanceOfType));
			foreach (Transform child in transform.children) child.gameObject.CollectComponents(type, includeInactive, found);
		}

		// Active scene objects only.
		public static GameObject Find(string name) => sceneObjects.Find(go => !go.destroyed && go.activeInHierarchy && go.name == name);
	}
}
