// Stand-in for the Unity player: starts the game (--mobile, --seed N, --data DIR), then runs the commands typed on standard input until it ends or the game quits.
using System;
using System.IO;
using UnityEngine;

public static class Program
{
	public static void Main(string[] args)
	{
		EngineLoop.persistentDataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.LocalApplicationData), "OperationDesertRoad");
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--mobile") EngineLoop.platform = RuntimePlatform.Android;
			if (args[i] == "--seed") UnityEngine.Random.InitState(int.Parse(args[++i]));
			if (args[i] == "--data") EngineLoop.persistentDataPath = args[++i];
		}
		Directory.CreateDirectory(EngineLoop.persistentDataPath);
		Scene.Load();
		EngineLoop.Step();
		for (string line; !EngineLoop.quit && (line = Console.ReadLine()) != null;)
		{
			string output = Commands.Execute(line);
			if (output != "") Console.WriteLine(output);
		}
	}
}
