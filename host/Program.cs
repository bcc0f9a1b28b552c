// The program's start: plays Unity's part for the game (scenes built in code, frame loop, input from stdin).
using System;
using UnityEngine;

public static class Program
{
	public static int Main(string[] args)
	{
		string scene = "Boot";
		for (int i = 0; i < args.Length; i++)
		{
			if (args[i] == "--editor") scene = Scenes.Editor;
			else if (args[i] == "--debug") Scenes.Development = true;
			else if (args[i] == "--data" && i + 1 < args.Length) Engine.PersistentDataPath = args[++i];
		}
		Commands commands = Start(scene, Console.Out);
		string line;
		while (!Engine.QuitRequested && (line = Console.ReadLine()) != null)
		{
			commands.Execute(line);
		}
		if (!Engine.QuitRequested)
		{
			Application.Quit();
		}
		return 0;
	}

	/// <summary>
	/// Resets the engine, registers the scenes and loads the first one, as the player does on launch.
	/// </summary>
	public static Commands Start(string scene, System.IO.TextWriter output)
	{
		Engine.Reset();
		Scenes.Register();
		Engine.LoadLevel(scene);
		Engine.Step();
		return new Commands(output);
	}
}
