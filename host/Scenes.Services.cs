// The Game scene's services as its inspector holds them: achievements under AchievementManager (set up on the Play Games stand-in as on the Play console), the tutorial screen and its pages, the message, sync-conflict and Facebook share pop-ups, the friend marker of the maps.
using UnityEngine;
using ShowsWhen = UITutorial.TutorialPageInfo.ShowsWhen;

public static partial class Scenes
{
	/// <summary>
	/// At launch the Play Games plug-in is not signed in yet; each achievement is declared as on the Play console.
	/// </summary>
	static void Achievements(AchievementManager manager)
	{
		PlayGameServices.signOut();
		Transform m = manager.transform;
		Achievement<CompleteLevelAchievement>(m, "First Victory", "Complete #value level", 1);
		Achievement<CompleteLevelAchievement>(m, "World Traveller", "Complete #value levels", StagesPerWorld);
		Achievement<GetGoldRankingAchievement>(m, "Golden", "Win a gold medal", 1);
		Achievement<WithoutUsingPowerUpAchievement>(m, "Bare Hands", "Win a level without power-ups", 1);
		Achievement<GetGoldSingleGameAchievement>(m, "Gold Digger", "Take #value coins in one game", 10);
		Achievement<TriggerTrapsAchievement>(m, "Trap Tester", "Fall into #value traps", 10);
		Build.Set(Achievement<CollectTreasuresAchievement>(m, "Treasure Hunter", "Find #value treasures", 5), "direction", CollectTreasuresAchievement.Direction.All);
		Achievement<TriggerAllMysteryAchievement>(m, "Mystery Solver", "Get all #value mystery results", 8);
		Achievement<GetBonusRowAchievement>(m, "Lucky Row", "Get #value bonuses in a row", 3);
		Achievement<GetTrapRowAchievement>(m, "Unlucky Row", "Get #value traps in a row", 3);
		for (int w = 1; w <= WorldCount; w++)
		{
			Build.Set(Achievement<KillTheBossAchievement>(m, "Boss Slayer " + w, "Beat the boss of world " + w, 1), "world", w);
		}
	}

	/// <summary>
	/// An achievement with its Play Games id, declared on the stand-in with the target as its steps.
	/// </summary>
	static T Achievement<T>(Transform parent, string name, string description, int target) where T : Achievement
	{
		string id = "achievement_" + name.ToLower().Replace(' ', '_');
		PlayGameServices.declareAchievement(id, target);
		T a = Build.Set(Build.Set(Build.Set(Build.Add<T>(name, parent), "name", name), "description", description), "target", target);
		return Build.Set(Build.Set(a, "googlePlayID", id), "gameCenterID", id);
	}

	/// <summary>
	/// A few tutorials in world 1; pages are prefabs at Resources "TutorialPages/name", one screen wide.
	/// </summary>
	static UITutorial Tutorial(UITutorial tutorial)
	{
		Transform t = tutorial.transform;
		Build.Set(tutorial, "tutorialPagesInfo", new[]
		{
			TutorialInfo("001", "Your health", ShowsWhen.StartLevel, 2, "Health1", "Health2", "Health3"),
			TutorialInfo("002", "The exit", ShowsWhen.IsNearEnd, 2, "Exit"),
			TutorialInfo("003", "Combos", ShowsWhen.AfterXCombinations, 3, "Combos"),
			TutorialInfo("004", "Moves", ShowsWhen.IsAtXMovesLeft, 4, "Moves"),
			TutorialInfo("005", "Power-ups", ShowsWhen.StartLevel, 3, "PowerUps"),
		});
		Build.Set(Build.Set(tutorial, "pagesSpacing", 640f), "tweenDuration", 0.3f);
		GameObject blocker = Blocker(t, "ScreenBlocker");
		blocker.SetActive(false);
		Build.Set(tutorial, "screenBlocker", blocker);
		Build.Set(tutorial, "titleLabel", Label(t, "Title", 0, 400));
		Build.Set(tutorial, "titleOutlineLabel", Label(t, "TitleOutline", 0, 400));
		TutorialPage pages = Build.Add<TutorialPage>("Pages", t, 0, 0, -1);
		pages.gameObject.AddComponent<BoxCollider>();
		Build.Set(Build.Set(pages, "cam", UICamera), "uiTutorial", tutorial);
		Build.Set(pages, "previousPageButton", Button(t, "PreviousPage", pages.gameObject, "PreviousPage", -220, -400));
		Build.Set(pages, "nextPageButton", Button(t, "NextPage", pages.gameObject, "NextPage", 220, -400));
		Button(t, "CloseButton", tutorial.gameObject, "Close", 0, -400);
		Build.Set(Build.Set(tutorial, "pagesParent", pages.transform), "tutorialPage", pages);
		foreach (UITutorial.TutorialPageInfo info in tutorial.TutorialPagesInfo)
		{
			foreach (string page in info.prefabsNames)
			{
				UISprite art = Build.Add<UISprite>(page);
				art.spriteName = "tutorial_" + page.ToLower();
				Engine.MakeAsset(art.gameObject);
				Engine.RegisterResource("TutorialPages/" + page, art.gameObject);
			}
		}
		return tutorial;
	}

	static UITutorial.TutorialPageInfo TutorialInfo(string id, string title, ShowsWhen when, int level, params string[] pages)
	{
		return new UITutorial.TutorialPageInfo { id = id, title = title, showsWhen = when, world = 1, level = level, prefabsNames = pages, isNearEndAmountOfTiles = 3, isAtAmountMovesLeft = 5, afterAmountCombinations = 3 };
	}

	/// <summary>
	/// A message with an OK button that closes it (login failed, sharing).
	/// </summary>
	static UIGenericPopUp GenericPopUp(UIGenericPopUp popUp)
	{
		Build.Set(popUp, "m_blocker", Blocker(popUp.transform, "Blocker"));
		Build.Set(popUp, "m_messageLabel", Label(popUp.transform, "Message", 0, 100));
		return Build.Set(popUp, "m_button", Button(popUp.transform, "OkButton", popUp.gameObject, "Close", 0, -100));
	}

	static UISyncConflictPopUp SyncConflict(UISyncConflictPopUp popUp)
	{
		Transform t = popUp.transform;
		Build.Set(popUp, "m_screenBlocker", Blocker(t, "ScreenBlocker"));
		string[] rows = { "Level", "Experience", "World", "Stage", "Lives", "Coins" };
		for (int i = 0; i < rows.Length; i++)
		{
			Build.Set(popUp, "m_local" + rows[i] + "Label", Label(t, "Local" + rows[i], -150, 250 - 70 * i));
			Build.Set(popUp, "m_server" + rows[i] + "Label", Label(t, "Server" + rows[i], 150, 250 - 70 * i));
		}
		Button(t, "LocalButton", popUp.gameObject, "GetLocalFiles", -150, -260);
		Button(t, "ServerButton", popUp.gameObject, "GetServerFiles", 150, -260);
		Button(t, "NoThanksButton", popUp.gameObject, "NoThanks", 0, -380);
		return popUp;
	}

	static UIFacebookSharePopUp SharePopUp(UIFacebookSharePopUp popUp)
	{
		Transform t = popUp.transform;
		Build.Set(popUp, "m_playerName", Label(t, "PlayerName", -150, 200));
		Build.Set(popUp, "m_friendName", Label(t, "FriendName", 150, 200));
		Build.Set(popUp, "m_playerPhoto", Build.Add<UITexture>("PlayerPhoto", t, -150, 50, -1));
		Build.Set(popUp, "m_friendPhoto", Build.Add<UITexture>("FriendPhoto", t, 150, 50, -1));
		Button(t, "ShareButton", popUp.gameObject, "ShareOnFacebook", 0, -200);
		Button(t, "NoThanksButton", popUp.gameObject, "NoThanks", 0, -320);
		return popUp;
	}

	/// <summary>
	/// The marker of a friend on the map: a frame and the friend's photo.
	/// </summary>
	static UIFriendTile FriendTile()
	{
		UIFriendTile tile = Build.Add<UIFriendTile>("UIFriendTile");
		Build.Add<UISprite>("Frame", tile.transform).spriteName = "friend_frame";
		Build.Add<UITexture>("Photo", tile.transform, 0, 0, -1);
		Engine.MakeAsset(tile.gameObject);
		return tile;
	}
}
