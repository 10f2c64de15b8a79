// Stand-in for the Unity engine: Application, RuntimePlatform, Screen (1280x720), Cursor and CursorLockMode.
using System.IO;

namespace UnityEngine
{
	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, OSXWebPlayer = 3, WindowsWebPlayer = 5, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }

	public static class Application
	{
		public static RuntimePlatform platform => EngineLoop.platform;
		public static bool isEditor => false;
		public static string persistentDataPath { get { Directory.CreateDirectory(EngineLoop.persistentDataPath); return EngineLoop.persistentDataPath; } }
		/// <summary>
		/// Both only log here; Unity opens the link or runs the script in the hosting page.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("[Application] OpenURL: " + url);
		public static void ExternalEval(string script) => Debug.Log("[Application] ExternalEval: " + script);
		public static void Quit() => EngineLoop.quit = true;
	}

	public static class Screen
	{
		public static int width => 1280;
		public static int height => 720;
		public static bool fullScreen { get; set; }
	}

	public enum CursorLockMode { None, Locked, Confined }

	public static class Cursor
	{
		public static bool visible { get; set; } = true;
		public static CursorLockMode lockState { get; set; }
	}
}
