/*
 * Drives the game through Host command scripts and checks achievements, tutorials, Facebook login
 * with cloud sync, friends on the map and analytics by reading what the game writes to the console
 * and what the cloud query returns. The constructor sends Console.Out to a StringWriter and points
 * PARSE_STORE at a fresh temp folder. Dispose restores the console, the three environment settings
 * and network reachability, then deletes the folder. Launch prunes static event listeners whose
 * Unity targets are gone, and LogIn and LogInWithFriends chain several host starts over one shared
 * cloud file.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using Parse;
using Prime31;
using UnityEngine;
using Xunit;

/// <summary>
/// Achievements, tutorials, Facebook login and cloud sync, friends and analytics, as a player meets them.
/// The stand-ins' logs (Debug.Log) are read from the console. Each test's starts share a cloud store file of
/// their own (PARSE_STORE); the settings are put back after each test.
/// </summary>
public class ServicesTests : IDisposable
{
	/// <summary>
	/// Collects every console line while the test runs. Assertions search its text, and a test may
	/// clear its builder to check only what follows.
	/// </summary>
	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;
	/// <summary>
	/// The environment variables the tests change, in the same order as settings so Dispose can
	/// restore each one by index.
	/// </summary>
	static readonly string[] Settings = { "PARSE_STORE", "FACEBOOK_USER", "FACEBOOK_FRIENDS" };
	/// <summary>
	/// Read when the field is built, before the constructor changes PARSE_STORE. A null entry makes
	/// Dispose remove the variable again.
	/// </summary>
	readonly string[] settings = Settings.Select(Environment.GetEnvironmentVariable).ToArray();
	/// <summary>
	/// A new folder for each test instance, named from a GUID without dashes, so tests never share
	/// a cloud file or a friends list.
	/// </summary>
	readonly string store = Path.Combine(Path.GetTempPath(), "game-tests-" + Guid.NewGuid().ToString("N"));

	public ServicesTests()
	{
		// Redirected before any host starts, so each log line of the test lands in log.
		Console.SetOut(log);
		Directory.CreateDirectory(store);
		// Every Host started in this test reads the same cloud file. That lets a later start or
		// another Facebook user see what an earlier one saved.
		Environment.SetEnvironmentVariable("PARSE_STORE", Path.Combine(store, "cloud.json"));
	}

	public void Dispose()
	{
		Console.SetOut(console);
		for (int i = 0; i < Settings.Length; i++) Environment.SetEnvironmentVariable(Settings[i], settings[i]);
		// The recursive delete removes cloud.json and friends.txt along with the folder.
		Directory.Delete(store, true);
		// Reachability is static, so without this reset the offline setting of one test would
		// carry over to later ones.
		Engine.Reachability = NetworkReachability.ReachableViaLocalAreaNetwork;
	}

	/// <summary>
	/// A launch as in a process of its own: the game's static events keep only live listeners; those of
	/// earlier launches in this process (scenes torn down) did not all leave them.
	/// </summary>
	static Host Launch(Host host)
	{
		// The three static events are rebuilt in place, so a restarted host is not reached through
		// handlers that components of an earlier launch left behind.
		foreach (FieldInfo f in new[] { typeof(UISyncConflictPopUp).GetField("OnSolveSyncConflict", Static), typeof(Store).GetField("OnItemBought", Static), typeof(InAppPurchase).GetField("OnPurchaseCompleted", Static) })
		{
			Delegate listeners = (Delegate)f.GetValue(null);
			// A handler is kept if its target is not a Unity object, or if the object still
			// converts to true. Unity's bool conversion turns false once the object is destroyed.
			// Delegate.Combine over an empty array yields null, which leaves the event empty.
			f.SetValue(null, Delegate.Combine(listeners.GetInvocationList().Where(d => !(d.Target is UnityEngine.Object) || (UnityEngine.Object)d.Target).ToArray()));
		}
		return host;
	}

	/// <summary>
	/// Matches only non-public static fields, which is what the three event lookups in Launch need.
	/// </summary>
	const BindingFlags Static = BindingFlags.Static | BindingFlags.NonPublic;

	/// <summary>
	/// The local player's progress as the cloud holds it.
	/// </summary>
	static ParseObject Cloud()
	{
		// Blocks on the query task through Result, so each call sees the store as it is at that
		// moment.
		return ParseObject.GetQuery("Friends").WhereEqualTo("fbid", "local-player").FirstAsync().Result;
	}

	static GPGAchievementMetadata PlayGames(string id)
	{
		// List.Find gives null when no achievement has the id.
		return PlayGameServices.getAllAchievementMetadata().Find(a => a.achievementId == id);
	}

	static string Profile(Host host)
	{
		// Opens the profile from the map and waits one step so the avatar label is filled before
		// it is read.
		host.Run("send MapSelect/ProfileButton", "wait 1");
		return ((UIAvatar)Host.Screen("m_uiAvatar")).achievementNameLabel.text;
	}

	[Fact]
	public void AWinCountsAchievementsReportsThemToPlayGamesAndTheProfileShowsTheLast()
	{
		using (Host host = new Host().Start().Play())
		{
			host.Win();
			host.Run("send ResultsWin/Quit", "wait 1");

			// One win unlocks first victory outright and moves bare hands by one step, while
			// golden stays at 0. The profile then names the last achievement earned.
			Assert.Contains("[PlayGameServices] unlockAchievement achievement_first_victory", log.ToString());
			Assert.Equal(1, PlayGames("achievement_bare_hands").completedSteps);
			Assert.Equal(0, PlayGames("achievement_golden").completedSteps);
			Assert.Equal("BARE HANDS", Profile(host));
		}
	}

	[Fact]
	public void TheLastAchievementAndTheProgressOfEachAreSavedAndReloaded()
	{
		using (Host host = new Host().Start().Play())
		{
			// Coins set before each win feed the gold achievement, which reports 5 steps after the
			// second win.
			PlayerDataController.Instance.SetCoins(4);
			host.Win();
			host.Run("send ResultsWin/Retry", "wait 3", "send PreMatch/PlayButton", "wait 2");
			PlayerDataController.Instance.SetCoins(5);
			MissionController.Instance.CombinationLimit = 2;
			host.Win();
			host.Run("send ResultsWin/Quit", "wait 1");

			Assert.Equal("GOLDEN", Profile(host));
			Assert.Equal(5, PlayGames("achievement_gold_digger").completedSteps);
			// Quitting and starting the same host again makes the achievements come from the save,
			// so the checks below test what was stored rather than what was held in memory.
			host.Run("quit");
			host.Start();
			host.Run("wait 2", "send WelcomeScreen/PlayButton", "wait 1");

			Assert.Equal("GOLDEN", Profile(host));
			Assert.Equal(5, Host.Find<GetGoldSingleGameAchievement>().Count);
			// A progress of 1f means the no-power-up achievement was kept as complete across the
			// restart.
			Assert.Equal(1f, Host.Find<WithoutUsingPowerUpAchievement>().Progress);
		}
	}

	[Fact]
	public void ARowOfMysteryBonusesStartsAgainWithEachTryOfAStage()
	{
		using (Host host = new Host().Start().Play(10))
		{
			for (int i = 0; i < 3; i++)
			{
				// Looked up again on each pass because a retry rebuilds the board. Zeroing the
				// trap, double-dice and reverse chances removes those outcomes from the tile at
				// (0, 4).
				MysteryTile mystery = StageManager.Instance.GameBoard.GetTileByIndex(0, 4).GetComponentInChildren<MysteryTile>();
				mystery.trapTileChance = mystery.doubleDiceChance = mystery.reverseChance = 0;
				StageManager.Instance.GameGrid.SelectNumber(4);
				host.Run("wait 3");
				host.Lose();
				host.Run("send ResultsLose/Retry", "wait 4", "send PreMatch/PlayButton", "wait 1");
			}

			// Each of the three tries gets its own bonus, but no row is reported because each
			// retry starts the count again.
			Assert.DoesNotContain("achievement_lucky_row", log.ToString());
		}
	}

	/// <summary>
	/// Stage 1-2 has a tutorial of three pages at its start.
	/// </summary>
	[Fact]
	public void TutorialPagesGoOnAndBackAndCloseOnTheStageThatHasThem()
	{
		using (Host host = new Host().Start())
		{
			string shown = host.Play(2).Run("show");

			Assert.Contains("label \"Your health\" UI Root/Menus/Tutorial/Title", shown);
			Assert.Contains("sprite tutorial_health1 UI Root/Menus/Tutorial/Pages/Health1(Clone) (320,480)", shown);
			Assert.DoesNotContain("PreviousPage", shown);
			// The tutorial holds the stage paused until it is closed.
			Assert.True(StageManager.Instance.IsPause);
			// The drag from x 500 to x 200 moves one page forward, and NextPage moves one more, to
			// the third page. The third page has no NextPage, and the reverse drag and
			// PreviousPage below step back through the pages.
			host.Run("drag 500 480 200 480", "wait 1", "send NextPage", "wait 1");
			Assert.Contains("sprite tutorial_health3 UI Root/Menus/Tutorial/Pages/Health3(Clone) (320,480)", shown = host.Run("show"));
			Assert.DoesNotContain("NextPage", shown);
			Assert.Contains("sprite tutorial_health2 UI Root/Menus/Tutorial/Pages/Health2(Clone) (320,480)", host.Run("drag 200 480 500 480", "wait 1", "show"));
			Assert.Contains("sprite tutorial_health1 UI Root/Menus/Tutorial/Pages/Health1(Clone) (320,480)", host.Run("send PreviousPage", "wait 1", "show"));
			Assert.DoesNotContain("Tutorial/", host.Run("send Tutorial/CloseButton", "wait 1", "show"));
			Assert.False(StageManager.Instance.IsPause);
		}
	}

	[Fact]
	public void ATutorialIsShownOnceAcrossRestarts()
	{
		using (Host host = new Host().Start())
		{
			// The tutorial is closed once before quitting; the next start must remember that it
			// was seen.
			host.Play(2).Run("send Tutorial/CloseButton", "wait 1", "quit");
			host.Start();

			Assert.DoesNotContain("Tutorial/", host.Play(2).Run("show"));
			Assert.False(StageManager.Instance.IsPause);
		}
	}

	/// <summary>
	/// Stage 1-4 holds its moves-left page from 5 moves left to the next landing; here the stage is won before it.
	/// </summary>
	[Fact]
	public void AMovesLeftPageHeldWhenTheStageIsWonIsDroppedWithTheStage()
	{
		using (Host host = new Host().Start().Play(4))
		{
			// One drag from 6 moves brings the count to 5, the point where the summary says the
			// page is held.
			StageManager.Instance.GameGrid.CurrentAmountOfMoves = 6;
			host.Run("drag 159 240 240 240");
			host.Win();
			string shown = host.Run("send ResultsWin/Continue", "wait 3", "send PreMatch/PlayButton", "wait 3", "drag 240 481 240 561", "wait 1.5", "show");

			// The avatar standing on Tile_0_2 shows the drag on the next stage has landed, so a
			// page carried over from the won stage would already be showing.
			Assert.Equal("Tile_0_2", StageManager.Instance.GameBoard.avatarInGame.MyBoardPosition.name);
			Assert.DoesNotContain("Tutorial/", shown);
		}
	}

	[Fact]
	public void ClosingThePowerUpTutorialOffersAFreeMove()
	{
		using (Host host = new Host().Start().Play(3))
		{

			Assert.Contains("label \"Power-ups\" UI Root/Menus/Tutorial/Title", host.Run("show"));
			// The free-move offer appears only after the tutorial's close button is sent.
			Assert.Contains("UI Root/Menus/PowerUpPopUp/Panel/UIPowerUpPopUpButton_0_FreeMove", host.Run("send Tutorial/CloseButton", "wait 1", "show"));
		}
	}

	[Fact]
	public void FacebookLoginFromTheWelcomeScreenPutsTheProgressInTheCloudAndReportsChanges()
	{
		using (Host host = new Host().Start())
		{
			string shown = host.Run("wait 2", "send FacebookButton", "wait 1", "show");

			Assert.DoesNotContain("FacebookButton", shown);
			Assert.Equal("Player", PlayerDataController.Instance.PlayerName);
			Assert.Equal(1, Cloud().Get<int>("stage"));
			PlayerDataController.Instance.SetCoins(30);
			// SetCoins reaches the cloud at once, with no separate save step in between.
			Assert.Equal(30, Cloud().Get<int>("coins"));
			host.Play().Win();
			// Winning stage 1 moves the cloud stage from 1 to 2.
			Assert.Equal(2, Cloud().Get<int>("stage"));
		}
	}

	[Fact]
	public void WithoutInternetTheLoginFailsAndSaysSo()
	{
		// Lowered before the host starts so the login sees no network; Dispose restores it.
		Engine.Reachability = NetworkReachability.NotReachable;
		using (Host host = new Host().Start())
		{
			string shown = host.Run("wait 2", "send FacebookButton", "wait 1", "show");

			Assert.Contains("label \"LOGIN FAILED.\" UI Root/Menus/GenericPopUp/Message", shown);
			Assert.Contains("WelcomeScreen/FacebookButton", host.Run("send GenericPopUp/OkButton", "wait 1", "show"));
			Assert.False(FacebookAndroid.isSessionValid());
		}
	}

	/// <summary>
	/// Stage 1-1 was won on another phone and saved in the cloud (the PARSE_STORE file) a year ago with 2 lives, which have
	/// refilled since; this phone has a save of its own.
	/// </summary>
	[Theory]
	[InlineData("ServerButton", 2, 50)]
	[InlineData("LocalButton", 1, 0)]
	public void ASyncConflictShowsBothProgressesAndKeepsTheOneChosen(string button, int stage, int coins)
	{
		using (Host phone = new Host().Start())
		{
			// The first phone logs in, wins 1-1 and quits, which leaves the cloud at stage 2 with
			// 50 coins.
			phone.Run("wait 2", "send FacebookButton", "wait 1");
			phone.Play().Win();
			phone.Run("quit");
		}
		ParseObject cloud = Cloud();
		// Setting 2 lives and moving the year back by one makes the cloud save a year old. The
		// popup then shows its lives refilled to 5.
		cloud["lives"] = 2;
		cloud["year"] = cloud.Get<int>("year") - 1;
		cloud.SaveAsync();
		using (Host host = new Host().Start())
		{
			// This start quits without logging in, so the phone keeps a local save at stage 1 with
			// 0 coins.
			host.Run("wait 2", "quit");
			// Launch drops handlers of the earlier hosts, so the conflict popup's choice is
			// handled only by live listeners.
			Launch(host.Start());
			string shown = host.Run("wait 2", "send FacebookButton", "wait 1", "show");

			Assert.Contains("label \"5\" UI Root/Menus/SyncConflictPopUp/ServerLives", shown);
			Assert.Contains("label \"2\" UI Root/Menus/SyncConflictPopUp/ServerStage", shown);
			Assert.Contains("label \"50\" UI Root/Menus/SyncConflictPopUp/ServerCoins", shown);
			Assert.Contains("label \"1\" UI Root/Menus/SyncConflictPopUp/LocalStage", shown);
			Assert.Contains("label \"0\" UI Root/Menus/SyncConflictPopUp/LocalCoins", shown);
			shown = host.Run("send SyncConflictPopUp/" + button, "wait 1", "show");

			Assert.DoesNotContain("SyncConflictPopUp", shown);
			Assert.DoesNotContain("FacebookButton", shown);
			Assert.Equal(stage, PlayerDataController.Instance.CurrentStage);
			Assert.Equal(coins, PlayerDataController.Instance.Coins);
			Assert.Equal(5, PlayerDataController.Instance.CurrentLives);
			// Only the cloud progress holds the 600 best score of 1-1, so keeping the local save
			// leaves 0.
			Assert.Equal(stage == 2 ? 600 : 0, PlayerDataController.Instance.GetStagePerformance("level1-1").BestScore);
			// The choice is written back, so afterwards the cloud matches the progress that was
			// kept.
			Assert.Equal(stage, Cloud().Get<int>("stage"));
			Assert.Equal(coins, Cloud().Get<int>("coins"));
		}
	}

	/// <summary>
	/// On phones of their own First logs in at 1-1 and Second wins 1-1; then the player logs in, whose friends
	/// are First, Second and Third (who never played).
	/// </summary>
	Host LogInWithFriends()
	{
		// First's host is disposed right after login, so only a login at 1-1 reaches the cloud.
		LogIn("f1 First").Dispose();
		using (Host second = LogIn("f2 Second"))
		{
			second.Play().Win();
		}
		string friends = Path.Combine(store, "friends.txt");
		// Each line is an id and a name, in the same form as FACEBOOK_USER.
		File.WriteAllLines(friends, new[] { "f1 First", "f2 Second", "f3 Third" });
		Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", friends);
		// The caller owns the returned host and disposes it.
		return LogIn("me Me");
	}

	/// <summary>
	/// A start of the host, on a phone of its own, logged in from the welcome screen as the Facebook user named ("id name").
	/// </summary>
	static Host LogIn(string user)
	{
		// Set before Start so the new host logs in as this user.
		Environment.SetEnvironmentVariable("FACEBOOK_USER", user);
		Host host = new Host().Start();
		host.Run("wait 2", "send FacebookButton", "wait 1");
		return host;
	}

	[Fact]
	public void FriendsShowOnTheMapWithTheirPhotosAndBeatingOneIsShared()
	{
		using (Host host = LogInWithFriends())
		{
			string shown = host.Run("send WelcomeScreen/PlayButton", "wait 1", "send ZoomButton", "wait 1.5", "show");
			// Third never played and gets no tile, which leaves the two tiles checked below.
			UIFriendTile[] friends = Commands.Live().Select(g => g.GetComponent<UIFriendTile>()).Where(f => f != null).ToArray();

			Assert.Contains("sprite friend_frame UI Root/Menus/MapSelect/PanelMap/Map1/Tiles/UIFriendTile_1/Frame (320,550)", shown);
			Assert.Equal(new[] { "UIFriendTile_1", "UIFriendTile_2" }, friends.Select(f => f.name));
			Assert.All(friends, f => Assert.NotNull(f.GetComponentInChildren<UITexture>().material.mainTexture));
			host.Run("send ZoomButton", "wait 1.5", "send Map1/Tiles/Tile1", "wait 1", "send PreMatch/PlayButton", "wait 2");
			// Win returns the shown screen, which holds the share popup instead of the results.
			shown = host.Win();

			Assert.Contains("label \"ME\" UI Root/Menus/FacebookSharePopUp/PlayerName", shown);
			Assert.Contains("label \"FIRST\" UI Root/Menus/FacebookSharePopUp/FriendName", shown);
			// The results stay closed until the share popup is finished.
			Assert.False(Host.Open("m_uiResultsWin"));
			shown = host.Run("send FacebookSharePopUp/ShareButton", "wait 1", "show");

			Assert.Contains("[Facebook] post: Me - 600 pts - bested First - 0 pts - score", log.ToString());
			Assert.Contains("label \"SHARE SUCCESSFUL !\"", shown);
			host.Run("send GenericPopUp/OkButton", "wait 1");
			Assert.True(Host.Open("m_uiResultsWin"));
		}
	}

	[Fact]
	public void ABeatenFriendIsOfferedOnceAndNoThanksGoesToTheResults()
	{
		using (Host host = LogInWithFriends())
		{
			host.Play().Win();
			host.Run("send FacebookSharePopUp/NoThanksButton", "wait 1");

			Assert.True(Host.Open("m_uiResultsWin"));
			// On the second win of the same stage, no friend is offered again and nothing is
			// posted.
			host.Run("send ResultsWin/Retry", "wait 3", "send PreMatch/PlayButton", "wait 2");
			host.Win();
			Assert.True(Host.Open("m_uiResultsWin"));
			Assert.False(Host.Open("m_uiFacebookSharePopUp"));
			Assert.DoesNotContain("[Facebook] post:", log.ToString());
		}
	}

	[Fact]
	public void EachFriendGetsTheirOwnScoresWhateverOrderTheCloudHoldsThem()
	{
		// Second's row is saved before First's, so the cloud holds them in a different order than
		// the friends file. The post must still give First's own 0 points.
		using (Host second = LogIn("f2 Second"))
		{
			second.Play().Win();
		}
		LogIn("f1 First").Dispose();
		string friends = Path.Combine(store, "friends.txt");
		File.WriteAllLines(friends, new[] { "f1 First", "f2 Second" });
		Environment.SetEnvironmentVariable("FACEBOOK_FRIENDS", friends);
		using (Host host = LogIn("me Me"))
		{
			host.Play().Win();
			host.Run("send FacebookSharePopUp/ShareButton", "wait 1");

			Assert.Contains("[Facebook] post: Me - 600 pts - bested First - 0 pts - score", log.ToString());
		}
	}

	/// <summary>
	/// A hit as the Google Analytics stand-in logs it.
	/// </summary>
	static string Hit(string action, string label)
	{
		// Ends with a newline, so a label can match only as a whole line and never as the start of
		// a longer one.
		return "[GoogleAnalytics] event category=All action=" + action + " label=" + label + Environment.NewLine;
	}

	[Fact]
	public void LevelStartAndEndLevelUpLostLivesAndPurchasesGoToAnalytics()
	{
		using (Host host = Launch(new Host().Start()))
		{
			host.Play();
			Assert.Contains(Hit("First Start Of A Level", "1_1"), log.ToString());
			Assert.Contains(Hit("World Started", "1"), log.ToString());
			host.Win();
			Assert.Contains(Hit("First End Of A Level", "1_1"), log.ToString());
			// Three wins in all lead to the level-up hit below.
			for (int i = 0; i < 2; i++)
			{
				host.Run("send ResultsWin/Retry", "wait 3", "send PreMatch/PlayButton", "wait 2");
				host.Win();
			}
			Assert.Contains(Hit("Player Level Up - Level 1 and 2", "(0-10)"), log.ToString());
			host.Run("send ResultsWin/Retry", "wait 3", "send PreMatch/PlayButton", "wait 2");
			// Losing by health is reported as Dead. The plain Lose calls below give the No More
			// Movement hit.
			host.Lose(NewFlowController.LoseGameReason.NoMoreHealth);
			Assert.Contains(Hit("Lose a Level: Dead", "1_1"), log.ToString());
			// Five losses in all use up the lives and bring the first lost-all-lives hit.
			for (int i = 0; i < 4; i++)
			{
				host.Run("send ResultsLose/Retry", "wait 3", "send PreMatch/PlayButton", "wait 2");
				host.Lose();
			}
			Assert.Contains(Hit("Lose a Level: No More Movement", "1_1"), log.ToString());
			Assert.Contains(Hit("The Player Has Lost All Their Lifes: For The First Time", "1_1"), log.ToString());

			host.Run("send ResultsLose/Quit", "wait 1", "send ShopButton", "wait 1", "send PowerUpTab", "wait 1", "touch 320 825", "send WaitingPopUp/CoinsItemBought/Ok");
			host.Run("send StoreItems/BackButton", "send LivesTab", "wait 1", "touch 320 825", "send WaitingPopUp/CoinsItemBought/Ok");
			// Lets the next in-app purchase succeed, so the coins pack bought below completes and
			// is reported.
			GoogleIAB.LetNextPurchaseSucceed();
			host.Run("send StoreItems/BackButton", "send GoldCoinsTab", "wait 1", "touch 320 825", "wait 1");
			Assert.Contains(Hit("First Power-up Purchase", "#value swtichtwotiles"), log.ToString());
			Assert.Contains(Hit("Power-up Purchase: #value swtichtwotiles", "1_1"), log.ToString());
			Assert.Contains(Hit("First Lifes Purchase", "1 lives"), log.ToString());
			Assert.Contains(Hit("First IAP Purchase", "500 coins"), log.ToString());
		}
	}

	[Fact]
	public void AnalyticsCountersAreSavedSoEachFirstIsSentOnce()
	{
		using (Host host = Launch(new Host().Start()))
		{
			host.Play().Win();
			// The first run buys lives once and then quits, so its counters are saved.
			host.Run("send ResultsWin/Quit", "wait 1", "send ShopButton", "wait 1", "send LivesTab", "wait 1", "touch 320 825", "send WaitingPopUp/CoinsItemBought/Ok", "quit");
			Launch(host.Start());
			// Clearing the log keeps only the second run's output for the checks below.
			log.GetStringBuilder().Clear();
			host.Play().Win();
			host.Run("send ResultsWin/Quit", "wait 1", "send ShopButton", "wait 1", "send LivesTab", "wait 1", "touch 320 825");

			Assert.DoesNotContain("action=First Start Of A Level", log.ToString());
			Assert.DoesNotContain("action=First End Of A Level", log.ToString());
			Assert.DoesNotContain("action=First Lifes Purchase", log.ToString());
			// The saved counter makes the second lives purchase report as Second.
			Assert.Contains(Hit("Second Lifes Purchase", "1 lives"), log.ToString());
		}
	}
}
