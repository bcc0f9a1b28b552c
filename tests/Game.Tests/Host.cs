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

	/// <summary>
	/// From the welcome screen, with progress up to the stage as earlier play would leave it: the map turned to the world,
	/// the stage's tile picked and Play pressed, until the board is up. Refills are random: seeded here, they do not hang on
	/// what ran before play.
	/// </summary>
	public Host Play(int stage = 1, int world = 1)
	{
		Run("wait 2");
		PlayerDataController player = PlayerDataController.Instance;
		if (player.CurrentWorld < world || player.CurrentWorld == world && player.CurrentStage < stage)
		{
			player.SetCurrentWorld(world);
			player.SetCurrentStage(stage);
		}
		Run("send WelcomeScreen/PlayButton", "wait 1");
		for (int w = 1; w < world; w++) Run("send ArrowRight", "wait 1");
		Run("send Map" + world + "/Tiles/Tile" + stage, "wait 1");
		Engine.Seed = 1;
		Run("send PreMatch/PlayButton", "wait 3");
		return this;
	}

	/// <summary>
	/// The stage ends won, as play ends it; what shows then.
	/// </summary>
	public string Win()
	{
		StageManager.Instance.FinishCurrentStageWithVictory();
		return Run("wait 0.5", "show");
	}

	/// <summary>
	/// The stage ends lost for the reason, as play ends it; what shows then.
	/// </summary>
	public string Lose(NewFlowController.LoseGameReason reason = NewFlowController.LoseGameReason.NoMoreMoves)
	{
		StageManager.Instance.FinishCurrentStageWithLoss(reason);
		return Run("wait 0.5", "show");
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
