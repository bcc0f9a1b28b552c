using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the game from the host as a player does, in a fresh persistent-data folder of its own.
/// </summary>
public class Host : IDisposable
{
	public readonly string DataPath = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));
	public readonly StringWriter Output = new StringWriter();
	public Commands Commands;

	public Host Start(string scene = "Boot")
	{
		Engine.PersistentDataPath = DataPath;
		Commands = Program.Start(scene, Output);
		return this;
	}

	/// <summary>
	/// Runs the commands and returns what they printed.
	/// </summary>
	public string Run(params string[] lines)
	{
		Output.GetStringBuilder().Clear();
		foreach (string line in lines) Commands.Execute(line);
		return Output.ToString();
	}

	public static T Find<T>() where T : UnityEngine.Object
	{
		return (T)UnityEngine.Object.FindObjectOfType(typeof(T));
	}

	/// <summary>
	/// A screen or pop-up as UIMenuManager holds it.
	/// </summary>
	public static MonoBehaviour Screen(string field)
	{
		return (MonoBehaviour)Build.Get(UIMenuManager.Instance, field);
	}

	/// <summary>
	/// Whether that screen or pop-up of UIMenuManager is open.
	/// </summary>
	public static bool Open(string field)
	{
		return Screen(field).gameObject.activeSelf;
	}

	/// <summary>
	/// How many lines of what was shown hold the part.
	/// </summary>
	public static int Lines(string shown, string part)
	{
		return shown.Split('\n').Count(l => l.Contains(part));
	}

	public void Dispose()
	{
		Engine.Reset();
		Scenes.Development = false;
		if (Directory.Exists(DataPath)) Directory.Delete(DataPath, true);
	}
}
