// Stand-in for the Unity engine: Component, Behaviour and MonoBehaviour (messages found by reflection, coroutines, Invoke).
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		static readonly Dictionary<(Type, string), (MethodInfo, int)> methodCache = new Dictionary<(Type, string), (MethodInfo, int)>();
		internal bool awoken, running, started;

		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }
		public string tag { get { return gameObject.tag; } set { gameObject.tag = value; } }

		public T GetComponent<T>() => gameObject.GetComponent<T>();
		public T GetComponentInChildren<T>(bool includeInactive = false) => gameObject.GetComponentInChildren<T>(includeInactive);
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) => gameObject.GetComponentsInChildren<T>(includeInactive);

		internal virtual bool IsEnabled => true;

		// Awake once the object is first active in the scene, then OnEnable/OnDisable as it turns live or not.
		internal void Sync()
		{
			if (destroyed || EngineLoop.loading || gameObject.isAsset) return;
			if (!awoken && gameObject.activeInHierarchy) { awoken = true; Send("Awake"); }
			bool live = !destroyed && gameObject.activeInHierarchy && IsEnabled;
			if (live && !running) { running = true; Send("OnEnable"); }
			else if (!live) SendDisable();
		}

		internal void SendDisable()
		{
			if (!running) return;
			running = false;
			Send("OnDisable");
		}

		internal override void DestroyNow()
		{
			if (destroyed) return;
			if (this is Transform) { Debug.LogError("Destroying the transform component is not allowed."); return; }
			SendDisable();
			if (awoken) Send("OnDestroy");
			gameObject.components.Remove(this);
			Forget();
		}

		internal void Forget()
		{
			destroyed = true;
			running = false;
			if (this is MonoBehaviour m) { Coroutine.StopAll(m); MonoBehaviour.invokes.RemoveAll(i => i.owner == m); }
		}

		// The instance method of that name (private ones too, on base classes too) taking at most one argument, and its argument count.
		internal static (MethodInfo method, int parameters) FindMethod(Type type, string name)
		{
			lock (methodCache)
			{
				if (methodCache.TryGetValue((type, name), out (MethodInfo, int) found)) return found;
				for (Type t = type; t != null && found.Item1 == null; t = t.BaseType)
					foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if (m.Name == name && m.GetParameters().Length <= 1 && !m.IsGenericMethodDefinition) { found = (m, m.GetParameters().Length); break; }
				return methodCache[(type, name)] = found;
			}
		}

		// Calls a message method if the class (or a base class) declares one; a returned IEnumerator runs as a coroutine.
		internal bool Send(string message, object anArgument = null)
		{
			(MethodInfo method, int parameters) = FindMethod(GetType(), message);
			if (method == null) return false;
			try
			{
				object result = method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, parameters == 0 ? null : new[] { anArgument }, null);
				// Any message returning an IEnumerator is started as a coroutine here, Awake
				// included, which Unity reports as an error instead.
				if (result is IEnumerator routine && this is MonoBehaviour m) m.StartCoroutine(routine);
			}
			catch (Exception e) { Debug.LogError(e.ToString()); }
			return true;
		}
	}

	public class Behaviour : Component
	{
		internal bool enabledValue = true;
		internal override bool IsEnabled => enabledValue;
		public bool enabled
		{
			get { return enabledValue; }
			set { if (enabledValue == value) return; enabledValue = value; Sync(); }
		}
		public bool isActiveAndEnabled => running;
	}

	public class MonoBehaviour : Behaviour
	{
		internal class Invocation { public MonoBehaviour owner; public string method; public double time; }
		internal static readonly List<Invocation> invokes = new List<Invocation>();

		public Coroutine StartCoroutine(string methodName)
		{
			MethodInfo method = FindMethod(GetType(), methodName).method;
			if (method == null) { Debug.LogError("Coroutine '" + methodName + "' couldn't be started!"); return null; }
			return StartCoroutine((IEnumerator)method.Invoke(this, BindingFlags.DoNotWrapExceptions, null, null, null));
		}

		public Coroutine StartCoroutine(IEnumerator routine)
		{
			if (gameObject.activeInHierarchy) return Coroutine.Start(this, routine);
			Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
			return null;
		}

		public void StopAllCoroutines() => Coroutine.StopAll(this);

		public void Invoke(string methodName, float time) => invokes.Add(new Invocation { owner = this, method = methodName, time = Time.timeD + time });

		// Runs the Invoke calls that are due (scaled time).
		internal static void RunInvokes()
		{
			foreach (Invocation invocation in invokes.ToArray())
			{
				if (Time.timeD < invocation.time - 1e-5 || !invokes.Remove(invocation)) continue;
				if (!invocation.owner) continue;
				if (!invocation.owner.Send(invocation.method)) Debug.LogError("Trying to Invoke method: " + invocation.owner.GetType().Name + "." + invocation.method + " couldn't be called.");
			}
		}
	}
}
