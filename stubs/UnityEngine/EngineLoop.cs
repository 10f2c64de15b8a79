// Stand-in for the Unity engine: the player loop the host drives (scene loading, frames, reset).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class EngineLoop
	{
		public static string persistentDataPath = Path.Combine(AppContext.BaseDirectory, "PersistentData");
		public static RuntimePlatform platform = RuntimePlatform.LinuxPlayer;
		public static bool quit;
		internal static bool loading, inStep;
		internal static readonly List<(Object target, double time)> pendingDestroys = new List<(Object, double)>();

		// Between BeginLoad and EndLoad new objects and components get no messages; EndLoad then wakes the scene like Unity loading it.
		public static void BeginLoad() => loading = true;
		public static void EndLoad()
		{
			loading = false;
			foreach (GameObject go in GameObject.sceneObjects.ToArray()) go.Sync();
		}

		// One frame: input edges, Start, Update, Invoke, coroutines, LateUpdate, end-of-frame Destroy, physics, time advance.
		public static void Step()
		{
			inStep = true;
			Input.BeginFrame();
			float delta = Time.frameLength * Time.timeScale;
			Time.deltaTime = delta;
			Time.unscaledDeltaTime = Time.frameLength;
			GameObject[] objects = GameObject.sceneObjects.ToArray();
			Send(objects, "Start");
			Send(objects, "Update");
			MonoBehaviour.RunInvokes();
			Coroutine.RunAll();
			Send(objects, "LateUpdate");
			for (List<(Object target, double time)> due; (due = pendingDestroys.FindAll(p => p.time <= Time.timeD + 1e-5)).Count > 0;)
			{
				pendingDestroys.RemoveAll(p => p.time <= Time.timeD + 1e-5);
				foreach ((Object target, double time) in due) target.DestroyNow();
			}
			// Unity steps physics at a fixed timestep, zero or more times a frame. Here it steps
			// once per frame, by the frame's delta.
			Physics.Simulate(Time.deltaTime); // after the frame's destroys, as Unity's next physics step sees them
			Time.timeD += delta;
			Time.unscaledTimeD += Time.frameLength;
			Time.frameCount++;
			inStep = false;
		}

		static void Send(GameObject[] objects, string message)
		{
			foreach (GameObject go in objects)
			{
				if (go.destroyed) continue;
				foreach (Component c in go.components.ToArray())
				{
					if (!c.running) continue;
					if (message == "Start") { if (!c.started) { c.started = true; c.Send(message); } }
					else if (c.started) c.Send(message);
				}
			}
		}

		// Runs round(seconds * 30) frames.
		public static void Run(float seconds)
		{
			for (int i = (int)Math.Round(seconds * 30); i > 0; i--) Step();
		}

		// Drops the whole scene and all assets without messages; resets time, input, physics and the quit flag.
		public static void Reset()
		{
			foreach (GameObject go in GameObject.sceneObjects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			GameObject.sceneObjectsDirty = true;
			Coroutine.running.Clear();
			MonoBehaviour.invokes.Clear();
			pendingDestroys.Clear();
			Resources.Reset();
			Time.Reset();
			Input.Reset();
			Physics.ResetState();
			Screen.fullScreen = false;
			Cursor.visible = true;
			Cursor.lockState = CursorLockMode.None;
			quit = loading = inStep = false;
		}
	}
}
