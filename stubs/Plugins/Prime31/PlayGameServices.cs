// Stand-in for Prime31's Play Games plug-in (PlayGameServices, GPGManager): local sign-in, achievement progress kept in memory.
using System;
using System.Collections.Generic;
using UnityEngine;
#pragma warning disable CS0067 // failure events that the stand-in never raises

public enum GPGToastPlacement { TOP_CENTER }

public class GPGAchievementMetadata
{
	public string achievementId;
	public int completedSteps;
	public int numberOfSteps;
}

public class GPGPlayerInfo
{
	public string playerId;
}

public static class GPGManager
{
	public static event Action<string> authenticationSucceededEvent;
	public static event Action<string> authenticationFailedEvent;

	internal static void AuthenticationSucceeded(string id) { if (authenticationSucceededEvent != null) authenticationSucceededEvent(id); }
}

public static class PlayGameServices
{
	public static string localPlayerId = "local-player";

	static bool signedIn;
	static readonly List<GPGAchievementMetadata> achievements = new List<GPGAchievementMetadata>();

	// The achievements set up for the game on the Play console; the host declares them afresh, no steps done.
	public static void declareAchievement(string achievementId, int numberOfSteps)
	{
		GPGAchievementMetadata a = Find(achievementId);
		a.numberOfSteps = numberOfSteps;
		a.completedSteps = 0;
	}

	/// <summary>
	/// The stub signs in at once and raises the success event within this call, for the fixed local
	/// id; Prime31's plug-in goes through Google's sign-in first and answers on a later frame.
	/// </summary>
	public static void authenticate()
	{
		signedIn = true;
		GPGManager.AuthenticationSucceeded(localPlayerId);
	}

	public static bool isSignedIn() { return signedIn; }

	public static void signOut() { signedIn = false; }

	/// <summary>
	/// These three settings are ignored, and the stub never shows a toast.
	/// </summary>
	public static void enableDebugLog(bool shouldEnable) { }
	public static void setAchievementToastSettings(GPGToastPlacement placement, int offset) { }
	public static void setWelcomeBackToastSettings(GPGToastPlacement placement, int offset) { }

	public static void unlockAchievement(string achievementId, bool showsCompletionNotification)
	{
		GPGAchievementMetadata a = Find(achievementId);
		a.completedSteps = Math.Max(a.completedSteps, a.numberOfSteps);
		Debug.Log("[PlayGameServices] unlockAchievement " + achievementId);
	}

	public static void incrementAchievement(string achievementId, int numSteps)
	{
		GPGAchievementMetadata a = Find(achievementId);
		a.completedSteps += numSteps;
		if (a.numberOfSteps > 0) a.completedSteps = Math.Min(a.completedSteps, a.numberOfSteps);
		Debug.Log("[PlayGameServices] incrementAchievement " + achievementId + " by " + numSteps + " to " + a.completedSteps);
	}

	public static List<GPGAchievementMetadata> getAllAchievementMetadata()
	{
		return achievements.ConvertAll(a => new GPGAchievementMetadata { achievementId = a.achievementId, completedSteps = a.completedSteps, numberOfSteps = a.numberOfSteps });
	}

	public static GPGPlayerInfo getLocalPlayerInfo()
	{
		return signedIn ? new GPGPlayerInfo { playerId = localPlayerId } : new GPGPlayerInfo();
	}

	/// <summary>
	/// The score is only written to the log, and no leaderboard is kept.
	/// </summary>
	public static void submitScore(string leaderboardId, long score) { Debug.Log("[PlayGameServices] submitScore " + leaderboardId + " " + score); }

	static GPGAchievementMetadata Find(string id)
	{
		GPGAchievementMetadata a = achievements.Find(x => x.achievementId == id);
		if (a == null) achievements.Add(a = new GPGAchievementMetadata { achievementId = id });
		return a;
	}
}
