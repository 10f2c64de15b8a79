using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Boots the same scene as stubs/Player, in a save folder of its own, and drives it with the player's typed commands.
public abstract class PlayTest : IDisposable
{
	/// <summary>
	/// One folder per test instance, so no two tests share saved data.
	/// </summary>
	protected readonly string dataPath = Path.Combine(Path.GetTempPath(), "OperationDesertRoadTests", Guid.NewGuid().ToString("N"));

	protected PlayTest()
	{
		Directory.CreateDirectory(dataPath);
		Boot();
	}

	// A fresh start of the game on this test's save folder: engine and the game's run state cleared (as a new process has them), scene loaded, first frame run.
	protected void Boot(bool aMobile = false)
	{
		EngineLoop.Reset();
		Game.UnPause();
		Mission.active = Mission.forceBonus = Mission.forceCustom = false;
		// gameOver is private and static, so it is reset through reflection; otherwise a true left
		// by an earlier test would carry over.
		typeof(Mission).GetField("gameOver", BindingFlags.NonPublic | BindingFlags.Static).SetValue(null, false);
		Ambient.initialized = VertexBake.initialized = Audio.musicMuted = false;
		EngineLoop.persistentDataPath = dataPath;
		EngineLoop.platform = aMobile ? RuntimePlatform.Android : RuntimePlatform.LinuxPlayer;
		// A fixed seed makes random drops and choices repeat from run to run.
		UnityEngine.Random.InitState(1);
		Scene.Load();
		EngineLoop.Step();
	}

	// Runs typed commands as stubs/Player does and returns what they print.
	protected static string Do(params string[] someLines) => string.Join("\n", someLines.Select(Commands.Execute));

	protected static PlayerScript Player => Players.currentPlayer;

	// What the game logs (Debug.Log writes to stdout) while anAction runs.
	protected static string Log(Action anAction)
	{
		TextWriter original = Console.Out;
		StringWriter log = new StringWriter();
		Console.SetOut(log);
		// Console.Out is restored in finally, so a throwing action does not leave later output
		// captured.
		try { anAction(); }
		finally { Console.SetOut(original); }
		return log.ToString();
	}

	// Boots to the menu and presses Play, then waits out the Get-Ready sequence.
	protected void Play() => Do("wait 8", "click MenuPlayButton", "wait 6");

	public void Dispose()
	{
		EngineLoop.Reset();
		Directory.Delete(dataPath, true);
	}
}
