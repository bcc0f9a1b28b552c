/*
 * Plays the menus around a stage through Host. The tests check them by show output, by whether
 * UIMenuManager's screens are open, and by PlayerDataController's lives, coins, power-ups and XP.
 * A fresh save starts with five lives. SetLives and SetHealth apply a change rather than a total,
 * so SetLives(-4) leaves one life. Losses end through Host.Lose, StageManager or health running
 * out. Tests hook NewFlowController.OnEndLevel to read the reason, and the handler keeps only the
 * last reason raised.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using Reason = NewFlowController.LoseGameReason;

/// <summary>
/// The menus around play: losing, pause, lives, shop, missions, profile, character sheet, credits, sound.
/// Shop rows are 70 pixels apart from y 825 down; a test gives coins or takes lives as earlier play would.
/// </summary>
public class MetaTests
{
	/// <summary>
	/// Read from the singleton on each access and never stored in a field.
	/// </summary>
	static PlayerDataController Player { get { return PlayerDataController.Instance; } }

	[Fact]
	public void LosingTakesALifeGivesNoRewardAndShowsTheResultsWithRetryAndQuit()
	{
		using (Host host = new Host().Start().Play())
		{
			// A loss pays nothing and takes one of five lives: four full life sprites, the fifth
			// empty.
			string shown = host.Lose();

			Assert.Contains("label \"YOU LOSE 1 LIFE\" UI Root/Menus/ResultsLose/Lives", shown);
			Assert.Equal(4, Host.Lines(shown, "sprite life_full UI Root/Menus/ResultsLose/"));
			Assert.Contains("sprite life_empty UI Root/Menus/ResultsLose/Life5", shown);
			Assert.Contains("sound Loose", shown);
			Assert.Equal(4, Player.CurrentLives);
			Assert.Equal(0, Player.Coins);

			// Retry reopens 1-1's pre-match screen with the stage still playing and takes no
			// second life. Only the next loss does, leaving 3.
			Assert.Contains("label \"Level 1-1\" UI Root/Menus/PreMatch/Title", host.Run("send ResultsLose/Retry", "wait 3", "show"));
			Assert.True(StageManager.Instance.IsPlaying);
			Assert.Equal(4, Player.CurrentLives);
			host.Run("send PreMatch/PlayButton", "wait 1");
			host.Lose();
			shown = host.Run("send ResultsLose/Quit", "wait 1", "show");

			Assert.True(Host.Open("m_uiMapSelect"));
			Assert.Contains("label \"3\" UI Root/Menus/MapSelect/Lives/LivesText", shown);
		}
	}

	/// <summary>
	/// A loss ended with its reason, or by health run out, reaches the end of the level with that reason and takes one
	/// life; the same end coming again while the results are up takes no other. ContentTests reach the other reasons by
	/// play.
	/// </summary>
	[Theory]
	[InlineData(Reason.NoMoreMoves)]
	[InlineData(Reason.NoMoreHealth)]
	public void EachWayOfLosingTakesOneLife(Reason reason)
	{
		using (Host host = new Host().Start().Play())
		{
			Reason ended = Reason.None;
			NewFlowController.Instance.OnEndLevel += (w, s, win, r) => ended = r;
			// The same end runs twice, half a second apart. The second comes while the lose
			// results are open and must take no further life, so lives go only from 5 to 4.
			for (int i = 0; i < 2; i++)
			{
				// Removing all health ends the stage through the health check rather than through
				// a direct finish call.
				if (reason == Reason.NoMoreHealth) Player.SetHealth(-Player.MaxCharacterHealth);
				else StageManager.Instance.FinishCurrentStageWithLoss(reason);
				host.Run("wait 0.5");
			}

			Assert.Equal(reason, ended);
			Assert.Equal(4, Player.CurrentLives);
			Assert.True(Host.Open("m_uiResultsLose"));
		}
	}

	[Fact]
	public void LeavingTheGameMidStageCostsALife()
	{
		using (Host host = new Host().Start().Play())
		{
			// Quitting while the stage is in play and starting again on the same save costs a
			// life: 5 to 4.
			host.Run("quit");
			host.Start();
			host.Run("wait 1");

			Assert.Equal(4, Player.CurrentLives);
		}
	}

	[Fact]
	public void PauseResumesAndAsksBeforeARestartThatCostsALifeOrAQuitThatCountsAsALoss()
	{
		using (Host host = new Host().Start().Play())
		{
			Reason ended = Reason.None;
			NewFlowController.Instance.OnEndLevel += (w, s, win, r) => ended = r;
			// Pausing stops time (timeScale 0), and Resume sets it back to 1.
			string shown = host.Run("send Hud/PauseButton", "wait 1", "show");

			Assert.Contains("label \"Make 2 moves of 3\" UI Root/Menus/Pause/Mission1/Description", shown);
			Assert.Contains("button sprite Resume UI Root/Menus/Pause/Resume", shown);
			Assert.Equal(0f, Time.timeScale);
			host.Run("send Pause/Resume", "wait 1");
			Assert.False(Host.Open("m_uiPause"));
			Assert.Equal(1f, Time.timeScale);

			// Restart only asks at first. No keeps all five lives and leaves pause open. Yes takes
			// one life and reopens the pre-match screen with the stage still playing.
			shown = host.Run("send Hud/PauseButton", "wait 1", "send Pause/Restart", "show");
			Assert.Contains("label \"Restart the level?\" UI Root/Menus/PausePopUp/Title", shown);
			host.Run("send PausePopUp/No", "wait 1");
			Assert.Equal(5, Player.CurrentLives);
			Assert.True(Host.Open("m_uiPause"));
			host.Run("send Pause/Restart", "send PausePopUp/Yes", "wait 3");
			Assert.Equal(4, Player.CurrentLives);
			Assert.True(Host.Open("m_uiPreMatch") && StageManager.Instance.IsPlaying);

			// The shop opened from pause replaces it, and closing the shop hands back to pause.
			host.Run("send PreMatch/PlayButton", "wait 1", "send Hud/PauseButton", "wait 1", "send Pause/Shop", "wait 1");
			Assert.True(Host.Open("m_uiShop") && !Host.Open("m_uiPause"));
			host.Run("send Shop/CloseButton", "wait 1");
			Assert.True(Host.Open("m_uiPause"));

			// Quit also asks. Yes ends the stage with PlayerQuit, which costs a life like a loss:
			// 4 to 3.
			Assert.Contains("label \"Quit the level?\" UI Root/Menus/PausePopUp/Title", host.Run("send Pause/Quit", "show"));
			host.Run("send PausePopUp/Yes", "wait 1");
			Assert.True(Host.Open("m_uiMapSelect") && !StageManager.Instance.IsPlaying);
			Assert.Equal(Reason.PlayerQuit, ended);
			Assert.Equal(3, Player.CurrentLives);
		}
	}

	/// <summary>
	/// A restart takes the last life and still restarts; with none left a restart asks to buy one and
	/// quitting goes without asking.
	/// </summary>
	[Fact]
	public void WithNoLifeLeftRestartAsksToBuyAndQuitDoesNotAsk()
	{
		using (Host host = new Host().Start().Play())
		{
			// 5 - 4 leaves one life, which the first restart spends and still restarts.
			Player.SetLives(-4);
			host.Run("send Hud/PauseButton", "wait 1", "send Pause/Restart", "send PausePopUp/Yes", "wait 3", "send PreMatch/PlayButton", "wait 1");
			Assert.Equal(0, Player.CurrentLives);
			Assert.True(StageManager.Instance.IsPlaying);

			// At zero lives, Yes on restart opens the buy pop-up and leaves the stage running
			// instead of restarting it.
			host.Run("send Hud/PauseButton", "wait 1", "send Pause/Restart", "send PausePopUp/Yes", "wait 1");
			Assert.True(Host.Open("m_needToBuyPopUp"));
			Assert.True(StageManager.Instance.IsPlaying);
			// Quit from pause then goes to the map without the question pop-up, and lives stay at
			// 0.
			host.Run("send NeedToBuyPopUp/CloseButton", "send Pause/Quit", "wait 1");
			Assert.False(Host.Open("m_uiPausePopUp"));
			Assert.True(Host.Open("m_uiMapSelect") && !StageManager.Instance.IsPlaying);
			Assert.Equal(0, Player.CurrentLives);
		}
	}

	[Fact]
	public void WithNoLifeLeftRetryAndPlayAskToBuyOneAndTheShopSellsIt()
	{
		using (Host host = new Host().Start().Play())
		{
			Player.SetLives(-4);
			host.Lose();
			// 50 coins are enough for the life sold in the first shop row, at y 825.
			Player.SetCoins(50);
			string shown = host.Run("send ResultsLose/Retry", "wait 1", "show");

			Assert.Equal(0, Player.CurrentLives);
			Assert.Contains("label \"No lives left\" UI Root/Menus/NeedToBuyPopUp/Title", shown);
			shown = host.Run("send NeedToBuyPopUp/ShopButton", "wait 1", "show");
			Assert.Contains("label \"1 LIFE\" UI Root/Menus/Shop/StoreItems/Items/ShopItem(Clone)/Description/Text (280,825)", shown);
			// Buying gives one life, and closing the shop returns to the lose results rather than
			// the map.
			host.Run("touch 320 825", "send WaitingPopUp/CoinsItemBought/Ok", "send Shop/CloseButton", "wait 1");
			Assert.Equal(1, Player.CurrentLives);
			Assert.True(Host.Open("m_uiResultsLose"));

			host.Run("send ResultsLose/Retry", "wait 3", "send PreMatch/PlayButton", "wait 1");
			Assert.True(StageManager.Instance.IsPlaying);
			host.Lose();
			// Once the bought life is lost too, picking Tile1 and pressing Play opens the buy
			// pop-up and starts nothing.
			host.Run("send ResultsLose/Quit", "wait 1", "send Map1/Tiles/Tile1", "wait 1", "send PreMatch/PlayButton", "wait 1");
			Assert.True(Host.Open("m_needToBuyPopUp"));
			Assert.False(StageManager.Instance.IsPlaying);
		}
	}

	/// <summary>
	/// Lives come back one per 30 minutes since the saved date, at most up to five; the part of a
	/// recharge already run is kept.
	/// </summary>
	[Theory]
	[InlineData(1.5, 3)]
	[InlineData(10, 5)]
	public void LivesRechargeOnePerRechargeTimeFromTheSavedDate(double recharges, int lives)
	{
		using (Host host = new Host().Start())
		{
			host.Run("wait 1");
			// Three lives taken leave 2. SetLastDate puts the saved date back by the given number
			// of seconds, at 1800 per recharge.
			Player.SetLives(-3);
			Player.SetLastDate(recharges * 1800);
			// Lives are recharged at start-up. With 2700 seconds, one whole recharge gives 2 + 1 =
			// 3, and the half left over keeps the saved date about 900 seconds back. Ten recharges
			// would give 12, so lives stop at 5.
			host.Start();
			string shown = host.Run("wait 1", "send PlayButton", "wait 1", "show");

			Assert.Equal(lives, Player.CurrentLives);
			Assert.Contains("label \"" + lives + "\" UI Root/Menus/MapSelect/Lives/LivesText", shown);
			if (lives < 5) Assert.InRange((DateTime.Now - Player.LastDate).TotalSeconds, 899, 960);
		}
	}

	[Fact]
	public void ShopSellsPowerUpsAndLivesForCoinsAndKeepsThem()
	{
		using (Host host = new Host().Start())
		{
			host.Run("wait 2");
			// 400 coins and 4 lives before the shop opens.
			Player.SetCoins(400);
			Player.SetLives(-1);
			string shown = host.Run("send PlayButton", "wait 1", "send ShopButton", "wait 1", "send PowerUpTab", "wait 1", "show");

			// There are eleven coin icons under the power-up tab.
			Assert.Equal(11, Host.Lines(shown, "sprite icon_coin UI Root/Menus/Shop/"));
			Assert.Contains("label \"1 SWTICHTWOTILES\" UI Root/Menus/Shop/StoreItems/Items/ShopItem(Clone)/Description/Text (280,825)", shown);
			// Touching the first row at y 825 buys one SwtichTwoTiles, and the pop-up shows 300
			// coins.
			shown = host.Run("touch 320 825", "show");
			Assert.Contains("label \"300\" UI Root/Menus/WaitingPopUp/CoinsItemBought/Coins", shown);
			Assert.Contains("sound PurchaseSuccesfull", shown);
			Assert.Equal(1, Player.GetPowerUpAmount(PowerUpType.SwtichTwoTiles));

			// Buying the lives tab's first row too brings coins to 250 and fills lives to 5.
			host.Run("send WaitingPopUp/CoinsItemBought/Ok", "send StoreItems/BackButton", "send LivesTab", "touch 320 825", "send WaitingPopUp/CoinsItemBought/Ok", "send Shop/CloseButton", "wait 1");
			Assert.Equal(250, Player.Coins);
			Assert.Equal(5, Player.CurrentLives);
			// Restarting on the same save must bring coins and the power-up back from disk.
			host.Start();
			host.Run("wait 1");
			Assert.Equal(250, Player.Coins);
			Assert.Equal(1, Player.GetPowerUpAmount(PowerUpType.SwtichTwoTiles));
		}
	}

	[Fact]
	public void TooFewCoinsTakeNothingAndSaySo()
	{
		using (Host host = new Host().Start())
		{
			host.Run("wait 2");
			Player.SetCoins(99);
			Player.SetLives(-2);
			host.Run("send PlayButton", "wait 1", "send ShopButton", "wait 1", "send LivesTab", "wait 1");
			// The lives tab's second row, at y 755, costs more than 99 coins: the pop-up says so,
			// and lives stay at 3.
			string shown = host.Run("touch 320 755", "show");

			Assert.Contains("label \"Not enough coins\" UI Root/Menus/NeedToBuyPopUp/Title", shown);
			Assert.Contains("sound PurchaseFail", shown);
			Assert.Equal(3, Player.CurrentLives);
			// The power-up row at y 825 is refused as well, leaving coins and stock unchanged.
			host.Run("send NeedToBuyPopUp/CloseButton", "send StoreItems/BackButton", "send PowerUpTab", "touch 320 825");
			Assert.Equal(99, Player.Coins);
			Assert.Equal(0, Player.GetPowerUpAmount(PowerUpType.SwtichTwoTiles));
			// The buy pop-up's shop button opens the gold-coins tab.
			Assert.Contains("label \"Gold coins\" UI Root/Menus/Shop/StoreItems/Title", host.Run("send NeedToBuyPopUp/ShopButton", "wait 1", "show"));
		}
	}

	/// <summary>
	/// Coins for money go to billing, which answers unpaid unless the test lets one purchase through.
	/// </summary>
	[Fact]
	public void CoinsForMoneyAreGivenOnlyWhenBillingIsPaid()
	{
		using (Host host = new Host().Start())
		{
			string shown = host.Run("wait 2", "send PlayButton", "wait 1", "send CoinsButton", "wait 1", "show");

			// The coins-for-money tab's second row offers 1200 coins.
			Assert.Contains("label \"1200\" UI Root/Menus/Shop/StoreItems/Items/ShopItem(Clone)/IconDescription/Text (280,755)", shown);
			// Billing answers unpaid by default: an error pop-up appears and no coins are given.
			Assert.Contains("label \"PurchaseError\" UI Root/Menus/WaitingPopUp/PurchaseError/Message", host.Run("touch 320 755", "show"));
			Assert.Equal(0, Player.Coins);

			host.Run("send WaitingPopUp/PurchaseError/Ok");
			// Only the next purchase is let through. After it, the same row goes unpaid again, so
			// coins stay at 1200.
			GoogleIAB.LetNextPurchaseSucceed();
			Assert.Contains("label \"X1200\" UI Root/Menus/WaitingPopUp/PlayerHappy/Amount", host.Run("touch 320 755", "show"));
			Assert.Equal(1200, Player.Coins);
			host.Run("send WaitingPopUp/PlayerHappy/Ok", "touch 320 755");
			Assert.Equal(1200, Player.Coins);
		}
	}

	/// <summary>
	/// Stage 1-3 asks for 5 coins and no bonus: pause shows the coins as taken once they are.
	/// </summary>
	[Fact]
	public void PauseShowsTheStageMissionsAsPlayDoesThem()
	{
		using (Host host = new Host().Start().Play(3))
		{
			const string check = " UI Root/Menus/Pause/Mission1/Check";
			Assert.Contains("sprite pre_match_mission_feedback_uncomplete" + check, host.Run("send Hud/PauseButton", "wait 1", "show"));
			host.Run("send Pause/Resume", "wait 1");
			// Adding 5 coins during play meets the coin mission without playing for them.
			Player.SetCoins(5);

			Assert.Contains("sprite pre_match_mission_feedback_complete" + check, host.Run("send Hud/PauseButton", "wait 1", "show"));
			Assert.Contains("label \"Take no bonus\" UI Root/Menus/Pause/Mission2/Description", host.Run("show"));
		}
	}

	/// <summary>
	/// Stage 1-2 asks not to use a 6: matching three 6s (stones (0,1) and (0,2) swapped) fails it.
	/// </summary>
	[Fact]
	public void UsingTheForbiddenDiceFailsTheMission()
	{
		using (Host host = new Host().Start().Play(2))
		{
			host.Run("send Tutorial/CloseButton", "wait 1");
			Assert.Equal(CurrentMission.WithoutUsing, MissionController.Instance.CurrentMission_1);
			// Index 1 reads the second mission, which holds until a 6 is used.
			Assert.True(MissionController.Instance.GetMissionStatus(1));
			// By 79 + 80.3 pixels per step, (79,159) and (79,240) are stones (0,1) and (0,2).
			host.Run("drag 79 159 79 240", "wait 3");

			Assert.False(MissionController.Instance.GetMissionStatus(1));
		}
	}

	[Fact]
	public void ProfileShowsProgressAndGrades()
	{
		using (Host host = new Host().Start().Play())
		{
			host.Win();
			string shown = host.Run("send ResultsWin/Quit", "wait 1", "send ProfileButton", "wait 1", "show");

			// After one win of 1-1, the profile shows stage 2 as reached and its only graded stage
			// as silver: 100% silver, 0% gold.
			Assert.Contains("label \"WORLD 1 - LEVEL 2\" UI Root/Menus/Avatar/Profile/WorldLevel", shown);
			Assert.Contains("label \"100.0%\" UI Root/Menus/Avatar/Profile/Silver", shown);
			Assert.Contains("label \"0.0%\" UI Root/Menus/Avatar/Profile/Gold", shown);
			host.Run("send Avatar/CloseButton", "wait 1");
			Assert.False(Host.Open("m_uiAvatar"));
		}
	}

	[Fact]
	public void CharacterSheetGetsAPointALevelAndSpendsPointsOnlyWhileThereAreSome()
	{
		using (Host host = new Host().Start())
		{
			// With no stat points, Add changes nothing.
			host.Run("wait 2", "send PlayButton", "wait 1", "send ProfileButton", "wait 1", "send CharacterSheet/Attack/Add");
			Assert.Equal(0, CharacterSheet.Instance.attack);

			// The Alpha1 key gives one point. The first Add spends it, and the second finds none.
			string shown = host.Run("key Alpha1", "send CharacterSheet/Attack/Add", "send CharacterSheet/Attack/Add", "show");
			Assert.Contains("text \"1\" UI Root/Menus/Avatar/CharacterSheet/Attack/Value", shown);
			Assert.Contains("text \"0\" UI Root/Menus/Avatar/CharacterSheet/StatPoints/Value", shown);
			Assert.Equal(0, CharacterSheet.Instance.StatPoints);
			// 50 XP brings a level and with it a point, shown once the profile is reopened.
			Player.SetExperience(50);
			Assert.Contains("text \"1\" UI Root/Menus/Avatar/CharacterSheet/StatPoints/Value", host.Run("send Avatar/CloseButton", "wait 1", "send ProfileButton", "wait 1", "show"));
		}
	}

	[Fact]
	public void CreditsShowEachLineAndClose()
	{
		using (Host host = new Host().Start())
		{
			// Credit lines are labelled from line_0: the first reads CREDITS, and line_5 is the
			// thanks.
			string shown = host.Run("wait 2", "send InfoButton", "wait 1", "show");

			Assert.Contains("label \"CREDITS\" UI Root/Menus/Credits/Lines/line_0", shown);
			Assert.Contains("label \"Thank you for playing!\" UI Root/Menus/Credits/Lines/line_5", shown);
			host.Run("send Credits/CloseButton", "wait 1");
			Assert.False(Host.Open("m_uiCredits"));
		}
	}

	[Fact]
	public void TheBossStagePlaysItsThemeUntilTheMapTakesTheThemeBack()
	{
		using (Host host = new Host().Start().Play(12))
		{
			// Stage 1-12 plays BossTheme, and quitting to the map after a loss goes back to Theme.
			Assert.Contains("music BossTheme", host.Run("show"));
			host.Lose();
			Assert.Contains("music Theme", host.Run("send ResultsLose/Quit", "wait 1", "show"));
		}
	}

	[Fact]
	public void MusicAndEffectsPlayByNameAndTheMapTurnsThemOffAndOn()
	{
		using (Host host = new Host().Start().Play())
		{
			Assert.Contains("music Theme", host.Run("show"));
			Assert.Contains("sound Win", host.Win());
			host.Run("send ResultsWin/Quit", "wait 1");
			Player.SetExperience(60);
			// 60 XP reaches level 2, which plays LevelUp over the map.
			Assert.Contains("sound LevelUp", host.Run("show"));

			// The map's SoundButton turns off both music and effects. A stage played and lost
			// after that prints no music or sound line.
			string shown = host.Run("wait 1", "send SoundButton", "send Map1/Tiles/Tile1", "wait 1", "send PreMatch/PlayButton", "wait 3", "show");
			Assert.DoesNotContain("music", shown);
			Assert.DoesNotContain("sound", host.Lose());
			// A second press turns them on again, Theme plays, and the level-up pop-up is still
			// shown.
			shown = host.Run("send ResultsLose/Quit", "wait 1", "send SoundButton", "show");
			Assert.Contains("button sprite icon_sound_on UI Root/Menus/MapSelect/SoundButton", shown);
			Assert.Contains("music Theme", shown);
			Assert.Contains("label \"2\" UI Root/Menus/LevelUpPopUp/Level", shown);
		}
	}
}
