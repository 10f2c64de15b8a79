// Stand-in for the Unity engine: Input, KeyCode, Touch, TouchPhase. The host sets what is held; edges are taken at the start of each frame.
using System.Collections.Generic;

namespace UnityEngine
{
	public enum KeyCode
	{
		None = 0, Return = 13, Escape = 27, Space = 32,
		Alpha0 = 48, Alpha1 = 49, Alpha8 = 56, Alpha9 = 57,
		A = 97, C = 99, D = 100, G = 103, I = 105, K = 107, L = 108, M = 109, N = 110, O = 111, P = 112, S = 115, U = 117, W = 119, X = 120, Z = 122,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public struct Touch
	{
		public int fingerId;
		public Vector2 position;
		public TouchPhase phase;
	}

	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), frameHeld = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly bool[] mouseHeld = new bool[3], mouseFrameHeld = new bool[3], mouseDown = new bool[3], mouseUp = new bool[3];
		static Touch[] currentTouches = new Touch[0];

		// Host side.
		public static void SetKey(KeyCode key, bool isHeld) { if (isHeld) held.Add(key); else held.Remove(key); }
		public static void SetMouseButton(int button, bool isHeld) => mouseHeld[button] = isHeld;
		public static void SetTouches(Touch[] touches) => currentTouches = touches ?? new Touch[0];
		public static Vector3 mousePosition { get; set; }

		internal static void BeginFrame()
		{
			down.Clear();
			up.Clear();
			foreach (KeyCode key in held) if (!frameHeld.Contains(key)) down.Add(key);
			foreach (KeyCode key in frameHeld) if (!held.Contains(key)) up.Add(key);
			frameHeld.Clear();
			frameHeld.UnionWith(held);
			for (int i = 0; i < 3; i++)
			{
				mouseDown[i] = mouseHeld[i] && !mouseFrameHeld[i];
				mouseUp[i] = !mouseHeld[i] && mouseFrameHeld[i];
				mouseFrameHeld[i] = mouseHeld[i];
			}
		}

		internal static void Reset()
		{
			held.Clear(); frameHeld.Clear(); down.Clear(); up.Clear();
			for (int i = 0; i < 3; i++) mouseHeld[i] = mouseFrameHeld[i] = mouseDown[i] = mouseUp[i] = false;
			currentTouches = new Touch[0];
			mousePosition = Vector3.zero;
		}

		public static bool GetKey(KeyCode key) => frameHeld.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		/// <summary>
		/// Only "Submit" is known here, and only through Return; any other name gives false, where
		/// Unity reads the Input Manager's buttons and throws for a name it doesn't define.
		/// </summary>
		public static bool GetButton(string buttonName) => buttonName == "Submit" && GetKey(KeyCode.Return);
		public static bool GetButtonDown(string buttonName) => buttonName == "Submit" && GetKeyDown(KeyCode.Return);
		public static bool GetMouseButton(int button) => mouseFrameHeld[button];
		public static bool GetMouseButtonDown(int button) => mouseDown[button];
		public static bool GetMouseButtonUp(int button) => mouseUp[button];
		public static Touch[] touches => (Touch[])currentTouches.Clone();
		public static int touchCount => currentTouches.Length;
		public static Touch GetTouch(int index) => currentTouches[index];
	}
}
