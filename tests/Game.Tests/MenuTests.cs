/*
 * Drives the map, pre-match and win screens through Host, and checks them by the lines the show
 * command prints and by the state of the player, stage and mission singletons. Each show line
 * gives a kind, a sprite or label text, a path under UI Root and sometimes a screen point. The
 * tests search these lines with Contains, so a path also matches any deeper child. Host.Play
 * reaches stage 1-1 unless told otherwise. Other tests set saved progress through
 * PlayerDataController after the two-second wait, before the map is opened.
 */
using UnityEngine;
using Xunit;

public class MenuTests
{
	/// <summary>
	/// Path prefix of every world's map. A world number follows it, so Tiles + "1" is world 1.
	/// </summary>
	const string Tiles = "UI Root/Menus/MapSelect/PanelMap/Map";

	[Fact]
	public void MapArrowsSwipeAndZoomChangeTheWorldAndOnlyOpenStagesTakeATouch()
	{
		using (Host host = new Host().Start())
		{
			// When unzoomed, world 1's first row puts Tile1 at (120,830) and Tile2 at (320,830). A
			// fresh save opens only stage 1, so Tile2 is listed as disabled.
			string shown = host.Run("wait 2", "send PlayButton", "wait 1", "show");
			UIMapSelect map = (UIMapSelect)Host.Screen("m_uiMapSelect");

			Assert.Contains("button sprite Tile1 " + Tiles + "1/Tiles/Tile1 (120,830)", shown);
			Assert.Contains("disabled button sprite Tile2 " + Tiles + "1/Tiles/Tile2 (320,830)", shown);
			// A touch on the locked Tile2 must leave the pre-match screen closed.
			host.Run("touch 320 830", "wait 1");
			Assert.False(Host.Open("m_uiPreMatch"));
			// SelectedMap counts from zero: world 2 is 1, and its map is centred at (320,480).
			host.Run("send ArrowRight", "wait 1");
			Assert.Equal(1, map.SelectedMap);
			Assert.Contains("sprite map_world_2 " + Tiles + "2 (320,480)", host.Run("show"));
			// A 300-pixel drag from left to right swipes back to world 1.
			host.Run("drag 150 530 450 530", "wait 1");
			Assert.Equal(0, map.SelectedMap);
			// When zoomed, Tile1 sits at the screen centre (320,480). A second press unzooms and
			// puts it back at (120,830), where the touch then opens stage 1-1.
			Assert.Contains("button sprite Tile1 " + Tiles + "1/Tiles/Tile1 (320,480)", host.Run("send ZoomButton", "wait 1.5", "show"));
			host.Run("send ZoomButton", "wait 1.5", "touch 120 830", "wait 1");
			Assert.False(map.Zoom);
			Assert.True(Host.Open("m_uiPreMatch"));
		}
	}

	[Fact]
	public void TheNextWorldOpenedFromAZoomedMapSlidesInAtItsNormalSize()
	{
		using (Host host = new Host().Start())
		{
			host.Run("wait 2");
			// Saving stage 12 opens all of world 1, so its last tile can be picked on the zoomed
			// map. Winning it and quitting moves the map to world 2, which must show Tile1 at its
			// unzoomed point.
			PlayerDataController.Instance.SetCurrentStage(12);
			host.Run("send PlayButton", "wait 1", "send ZoomButton", "wait 1.5", "send Map1/Tiles/Tile12", "wait 1", "send PreMatch/PlayButton", "wait 3");
			host.Win();

			Assert.Contains("button sprite Tile1 " + Tiles + "2/Tiles/Tile1 (120,830)", host.Run("send ResultsWin/Quit", "wait 3", "show"));
		}
	}

	[Fact]
	public void PickingAStageShowsItsTitleGoalBestResultsAndMissions()
	{
		using (Host host = new Host().Start())
		{
			// Touching (120,830) picks Tile1 and opens the pre-match screen for stage 1-1.
			string shown = host.Run("wait 2", "send PlayButton", "wait 1", "touch 120 830", "wait 1", "show");

			// A fresh save shows a best score of 0, an empty third medal and an unmet second
			// mission.
			foreach (string part in new[] { "label \"Level 1-1\" UI Root/Menus/PreMatch/Title", "sprite goal_icon_normal UI Root/Menus/PreMatch/GoalIcon", "label \"Reach the exit.\" UI Root/Menus/PreMatch/Goal", "label \"0\" UI Root/Menus/PreMatch/BestScore", "sprite medal_empty UI Root/Menus/PreMatch/Grade3", "label \"Make 2 moves of 3\" UI Root/Menus/PreMatch/Mission1/Description", "sprite pre_match_mission_feedback_uncomplete UI Root/Menus/PreMatch/Mission2/Check" })
			{
				Assert.Contains(part, shown);
			}
			// The touch at (170,80) closes the pre-match screen, and the map's sound button still
			// shows sound on.
			Assert.Contains("button sprite icon_sound_on UI Root/Menus/MapSelect/SoundButton", host.Run("touch 170 80", "wait 1", "show"));
			Assert.False(Host.Open("m_uiPreMatch"));
		}
	}

	[Fact]
	public void WinShowsScoreAndGradeGivesRewardsOpensTheNextStageAndContinueRetryQuitWork()
	{
		using (Host host = new Host().Start().Play())
		{
			// A plain win of 1-1 meets only the second mission. It grades silver, with no third
			// medal, pays 50 coins and 25.25 XP, and saves stage 2 as current.
			string shown = host.Win();

			Assert.Contains("label \"600\" UI Root/Menus/ResultsWin/Score", shown);
			Assert.Contains("sprite medal_silver UI Root/Menus/ResultsWin/Grade2", shown);
			Assert.DoesNotContain("ResultsWin/Grade3", shown);
			Assert.Contains("sprite pre_match_mission_feedback_uncomplete UI Root/Menus/ResultsWin/Mission1/Check", shown);
			Assert.Contains("sprite pre_match_mission_feedback_complete UI Root/Menus/ResultsWin/Mission2/Check", shown);
			Assert.Equal(50, PlayerDataController.Instance.Coins);
			Assert.Equal(25.25f, PlayerDataController.Instance.CurrentXp);
			Assert.Equal(2, PlayerDataController.Instance.CurrentStage);

			// Continue goes straight to the next stage's pre-match screen.
			Assert.Contains("label \"Level 1-2\" UI Root/Menus/PreMatch/Title", host.Run("send ResultsWin/Continue", "wait 3", "show"));
			Assert.Equal(2, StageManager.Instance.CurrentStage);
			host.Run("send PreMatch/PlayButton", "wait 1");
			host.Win();
			// Retry replays stage 2, whose pre-match screen now shows the 600 just scored as its
			// best.
			Assert.Contains("label \"600\" UI Root/Menus/PreMatch/BestScore", host.Run("send ResultsWin/Retry", "wait 3", "show"));
			Assert.Equal(2, StageManager.Instance.CurrentStage);
			host.Run("send PreMatch/PlayButton", "wait 1");
			host.Win();
			// After three wins the player is at level 2. Quitting shows the level-up pop-up over
			// the map, where Tile3 blinks as the next stage.
			shown = host.Run("send ResultsWin/Quit", "wait 1", "show");

			Assert.True(Host.Open("m_uiMapSelect"));
			Assert.Contains("label \"2\" UI Root/Menus/LevelUpPopUp/Level", shown);
			Assert.Contains("sprite tile_next " + Tiles + "1/Tiles/Tile3/Blink", shown);
		}
	}

	[Fact]
	public void EveryWinOfTheLastStageQuitsToTheCompletedGameScreenWhoseQuitGoesToTheMap()
	{
		using (Host host = new Host().Start().Play(12, 6))
		{
			// On the stage Play(12, 6) reaches, quitting the results shows the completed-game
			// screen before the map. A second win of the same stage brings that screen again.
			host.Win();
			host.Run("send ResultsWin/Quit", "wait 1", "send ResultsWinCompletedGame/Quit", "wait 1");
			Assert.True(Host.Open("m_uiMapSelect"));
			host.Run("send Map6/Tiles/Tile12", "wait 1", "send PreMatch/PlayButton", "wait 3");
			host.Win();
			host.Run("send ResultsWin/Quit", "wait 1");

			Assert.True(Host.Open("m_uiResultsWinCompletedGame"));
		}
	}

	[Fact]
	public void ProgressIsSavedAndLoadedOnTheNextStart()
	{
		using (Host host = new Host().Start().Play())
		{
			host.Win();
			// quit ends the game and Start relaunches it on the same DataPath, so only what was
			// written to disk carries over.
			host.Run("send ResultsWin/Quit", "wait 1", "quit");
			host.Start();
			string shown = host.Run("wait 2", "send PlayButton", "wait 1", "send Map1/Tiles/Tile1", "wait 1", "show");

			// Stage 2 is open and blinks as next, and 1-1's coins, best score, silver medal and
			// second mission come back as the win left them.
			Assert.Contains("button sprite Tile2 " + Tiles + "1/Tiles/Tile2", shown);
			Assert.Contains("sprite tile_next " + Tiles + "1/Tiles/Tile2/Blink", shown);
			Assert.Contains("label \"50\" UI Root/Menus/MapSelect/coinsLabel", shown);
			Assert.Contains("label \"600\" UI Root/Menus/PreMatch/BestScore", shown);
			Assert.Contains("sprite medal_silver UI Root/Menus/PreMatch/Grade2", shown);
			Assert.Contains("sprite pre_match_mission_feedback_complete UI Root/Menus/PreMatch/Mission2/Check", shown);
			Assert.Equal(25.25f, PlayerDataController.Instance.CurrentXp);
		}
	}

	[Fact]
	public void TheNoDamageBonusGoesOnlyToAStagePlayedWithoutDamage()
	{
		using (Host host = new Host().Start().Play())
		{
			host.Win();
			// This is the score of a win played with full health throughout.
			int unhurt = PontuationManager.Instance.Score;
			host.Run("send ResultsWin/Retry", "wait 3", "send PreMatch/PlayButton", "wait 1");
			// Losing 10 health and getting it back still counts as damage, so the same win scores
			// 300 less.
			PlayerDataController.Instance.SetHealth(-10);
			PlayerDataController.Instance.SetHealth(10);
			host.Win();

			Assert.Equal(unhurt - 300, PontuationManager.Instance.Score);
		}
	}

	[Fact]
	public void StagesAreOpenUpToTheSavedStageAndLockedAfter()
	{
		using (Host host = new Host().Start())
		{
			host.Run("wait 2");
			// Saved progress is world 2, stage 3.
			PlayerDataController.Instance.SetCurrentWorld(2);
			PlayerDataController.Instance.SetCurrentStage(3);
			string shown = host.Run("send PlayButton", "wait 1", "show");

			// Every stage of an earlier world is open, its last one included.
			Assert.Contains("button sprite Tile12 " + Tiles + "1/Tiles/Tile12", shown);
			Assert.DoesNotContain("disabled button sprite Tile12 " + Tiles + "1/", shown);
			shown = host.Run("send ArrowRight", "wait 1", "show");
			// In the saved world, stages before the saved one are open, the saved one blinks as
			// next and later ones are disabled.
			Assert.Contains("button sprite Tile2 " + Tiles + "2/Tiles/Tile2", shown);
			Assert.Contains("sprite tile_next " + Tiles + "2/Tiles/Tile3/Blink", shown);
			Assert.Contains("disabled button sprite Tile4 " + Tiles + "2/Tiles/Tile4", shown);
			shown = host.Run("send ArrowRight", "wait 1", "show");
			// A world after the saved one is locked from its first stage.
			Assert.Contains("disabled button sprite Tile1 " + Tiles + "3/Tiles/Tile1", shown);
		}
	}

	/// <summary>
	/// Stage 1-1 asks for two moves of three and no power-up: both give gold and 100 coins, one silver and 50, none bronze
	/// and none.
	/// </summary>
	[Fact]
	public void BestResultsAreKeptOnlyWhenBetterAndTheNextStageOpensOnce()
	{
		using (Host host = new Host().Start().Play())
		{
			host.Win();
			host.Run("send ResultsWin/Retry", "wait 3", "send PreMatch/PlayButton", "wait 1");
			// A limit of 2 lets the win meet the two-moves mission too. It grades gold and adds
			// 100 coins: 50 + 100 = 150.
			MissionController.Instance.CombinationLimit = 2;
			host.Win();
			Assert.Equal(150, PlayerDataController.Instance.Coins);
			host.Run("send ResultsWin/Retry", "wait 3", "send PreMatch/PlayButton", "wait 1");
			// A power-up breaks the second mission. The resulting bronze win pays nothing, and the
			// stored best (900 and gold, from the second win) is kept. Stage 2 is not advanced
			// again.
			MissionController.Instance.PowerUpActivated = true;
			host.Win();
			PlayerPerformance best = PlayerDataController.Instance.GetStagePerformance("level1-1");

			Assert.Equal(GradeType.Bronze, PontuationManager.Instance.Grade);
			Assert.Equal(900, best.BestScore);
			Assert.Equal(GradeType.Gold, best.BestGrade);
			Assert.True(best.MissionComplete_0 && best.MissionComplete_1);
			Assert.Equal(2, PlayerDataController.Instance.CurrentStage);
			Assert.Equal(150, PlayerDataController.Instance.Coins);
		}
	}

	[Fact]
	public void TheBestTimeKeepsTheShortestWin()
	{
		using (Host host = new Host().Start().Play())
		{
			// Twenty seconds pass before the first win, so the retry, won at once, holds the
			// shorter time that is kept as best.
			host.Run("wait 20");
			host.Win();
			host.Run("send ResultsWin/Retry", "wait 3", "send PreMatch/PlayButton", "wait 1");
			host.Win();

			Assert.Contains("label \"0'1''\" UI Root/Menus/PreMatch/BestTime", host.Run("send ResultsWin/Retry", "wait 3", "show"));
		}
	}
}
