/*
 * Plays boss stages and power-up flows through a Host that is started and sent to a stage with
 * Play, then driven by Run, whose script lines drag and touch screen points, press keys, send
 * named buttons, wait a number of seconds or print the scene with show. Each test builds its own
 * Host in a using block, counts lines of the printed listing with Host.Lines, and checks state on
 * singletons such as StageManager.Instance, BossController.Instance and
 * PlayerDataController.Instance. Screen points follow the grid formula of the class summary, so a
 * drag of 56 pixels moves one stone.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// The boss fight of world 1 (stage 12), the boosters picked before a match and the power-ups used in play. On the boss
/// stage the game camera zooms out: stone (x, y) is at screen point (151 + 56.3 x, 199 + 56.3 y). Each boss stage's grid
/// (rows top to bottom) is 4124414 2421343 1443631 6141143 3515665 3526536 5323662; the boss of world 3 burns nothing.
/// </summary>
public class BossPowerUpTests
{
	[Fact]
	public void SwitchesLandedOnHurtTheBossUntilItDiesAndTheStageIsWon()
	{
		using (Host host = new Host().Start().Play(12))
		{
			string shown = host.Run("show");
			// The boss sprite and its face on the boss HUD prove the stage loaded as the boss
			// stage of world 1.
			Assert.Contains("sprite boss_1 Managers/BossController/BossStage1/Boss", shown);
			Assert.Contains("sprite boss_face_1 UI Root/Menus/Hud/BossHud/boss_face_1", shown);
			// The boss starts with three life sprites, one lost per switch landed on, so three
			// landings finish it.
			Assert.Equal(3, Host.Lines(shown, "sprite boss_life UI Root"));

			// From (489, 537) to (433, 537) is stone (338 / 56.3, 338 / 56.3) = (6, 6) to (282 /
			// 56.3, 6) = (5, 6), a one-step swap along the bottom row.
			shown = host.Run("drag 489 537 433 537", "wait 4", "show");
			Assert.Contains("sprite tileSwitchOff Managers/BossController/BossStage1/Board/Row4/Tile_3_1", shown);
			Assert.Equal(2, Host.Lines(shown, "sprite boss_life UI Root"));

			// The drag swaps stones (0, 0) and (1, 0) in the top-left corner.
			host.Run("drag 151 199 207 199", "wait 3", "touch 520 540", "wait 4");
			Assert.Equal(1, Host.Lines(host.Run("show"), "sprite boss_life UI Root"));
			// (320, 255) to (376, 255) is stone (3, 1) to (4, 1), the third landing.
			host.Run("drag 320 255 376 255", "wait 6");
			// The stage is still in play 6 seconds after the last hit, so the win comes only after
			// the further wait below.
			Assert.True(StageManager.Instance.IsPlaying);
			host.Run("wait 4");

			Assert.True(Host.Open("m_uiResultsWin"));
			Assert.False(BossController.Instance.IsBossStage());
			// No flame reached the player in this run, so health is still full.
			Assert.Equal(100, PlayerDataController.Instance.CurrentCharacterHealth);
			Assert.True(PlayerDataController.Instance.GetStagePerformance("level1-12").MissionComplete_0);
		}
	}

	[Fact]
	public void BossFlamesReachingThePlayerTakeAThirdOfHealthAndTheThirdLosesTheStageAndRetryStartsAfresh()
	{
		using (Host host = new Host().Start().Play(12))
		{
			// By 12 seconds a flame clone is shown under the boss stage, and 2 seconds later it
			// has reached the player.
			string shown = host.Run("wait 12", "show");
			Assert.Contains("sprite flame Managers/BossController/BossStage1/Flame(Clone)/Sprite", shown);
			host.Run("wait 2");
			// One flame takes a third of 100 and leaves 66.
			Assert.Equal(66, PlayerDataController.Instance.CurrentCharacterHealth);
			Assert.DoesNotContain("sprite flame", host.Run("show"));

			// The later flames bring the third hit, which opens the lose results.
			host.Run("wait 24");
			Assert.True(Host.Open("m_uiResultsLose"));
			Assert.Equal(4, PlayerDataController.Instance.CurrentLives);

			// Retry leads back through the pre-match screen, and Play starts the boss stage with
			// health and the boss's three lives restored.
			shown = host.Run("send ResultsLose/Retry", "wait 4", "send PreMatch/PlayButton", "wait 1", "show");
			Assert.True(StageManager.Instance.IsPlaying && BossController.Instance.IsBossStage());
			Assert.Equal(100, PlayerDataController.Instance.CurrentCharacterHealth);
			Assert.Equal(3, Host.Lines(shown, "sprite boss_life UI Root"));
		}
	}

	[Fact]
	public void TheSwitchesOfTheSecondBossAreBoardTilesAgainWhenTheStageIsRetried()
	{
		// The second argument picks the world, so this is the boss stage of world 2.
		using (Host host = new Host().Start().Play(12, 2))
		{
			// The tile count taken before any switch appears is compared with the one after the
			// retry.
			int tiles = Host.Lines(host.Run("show"), "BossStage2/Board/Row");
			// After 11 seconds two tiles are shown as switches.
			Assert.Equal(2, Host.Lines(host.Run("wait 11", "show"), "sprite tileSwitch"));
			host.Lose();

			string shown = host.Run("send ResultsLose/Retry", "wait 4", "send PreMatch/PlayButton", "wait 1", "show");
			Assert.Equal(tiles, Host.Lines(shown, "BossStage2/Board/Row"));
		}
	}

	/// <summary>
	/// A development build walks the avatar by key: 5 reaches the shortcut back to the start, and the sixth boss attacks 10
	/// seconds later; 3 then lands on a switch during the one-second attack, and 2 reaches the shortcut again.
	/// </summary>
	[Fact]
	public void TheSixthBossHitDuringItsAttackAttacksAgainAfterTheNextTeleport()
	{
		// Development is set before Start so that the Alpha keys can walk the avatar as the
		// summary describes.
		Scenes.Development = true;
		using (Host host = new Host().Start().Play(12, 6))
		{
			host.Run("key Alpha5", "wait 11", "key Alpha3", "wait 4");
			// The switch landed on during the attack cost the boss no life and the player no
			// health.
			Assert.Equal(3, Host.Lines(host.Run("show"), "sprite boss_life UI Root"));
			Assert.Equal(100, PlayerDataController.Instance.CurrentCharacterHealth);

			// After the next shortcut and 15 more seconds the boss attacks again, and a third of
			// the health is lost.
			host.Run("key Alpha2", "wait 15");
			Assert.Equal(66, PlayerDataController.Instance.CurrentCharacterHealth);
		}
	}

	[Fact]
	public void BoostersDraggedOntoOpenPreMatchSlotsReachTheMatchOnlyAndASlotTouchedEmpties()
	{
		using (Host host = new Host().Start())
		{
			// The touches go from the welcome screen to the map and pre-match screen and open the
			// power-up menu.
			host.Run("wait 2", "send WelcomeScreen/PlayButton", "wait 1", "touch 120 830", "wait 1", "touch 70 230", "wait 1");
			Assert.True(Host.Open("m_uiPowerUp"));
			// Dropped on a point that is no open slot, the booster stays in the power-up menu at
			// the drop point, and Slot4 is still locked.
			string shown = host.Run("drag 80 860 370 230", "wait 1", "show");
			Assert.Contains("disabled button sprite slot_locked UI Root/Menus/PreMatch/Slot4", shown);
			Assert.Contains("button sprite powerup_SwtichTwoTiles UI Root/Menus/PowerUp/SwtichTwoTiles (370,230)", shown);

			shown = host.Run("drag 370 230 70 230", "wait 1", "show");
			// Dropped on Slot1 it leaves the menu and fills the slot.
			Assert.Contains("button sprite powerup_SwtichTwoTiles UI Root/Menus/PreMatch/Slot1", shown);
			Assert.DoesNotContain("UI Root/Menus/PowerUp/SwtichTwoTiles ", shown);
			shown = host.Run("touch 70 230", "wait 1", "show");
			Assert.Contains("button sprite slot_free UI Root/Menus/PreMatch/Slot1", shown);
			// Touching a filled slot empties it and removes the booster from the selection.
			Assert.Empty(((UIPowerUp)Host.Screen("m_uiPowerUp")).SelectedPowerUps);

			shown = host.Run("drag 70 230 170 230", "wait 1", "touch 320 360", "wait 1", "touch 470 80", "wait 3", "show");
			// Two boosters of the same kind can be chosen, and the HUD counter shows both.
			Assert.Equal(new[] { PowerUpType.SwtichTwoTiles, PowerUpType.SwtichTwoTiles }, StageManager.Instance.SelectedPowerUps);
			Assert.Contains("label \"2\" UI Root/Menus/Hud/PowerUpCounter", shown);

			// Quitting through the pause popup and starting stage 1 from the map gives a counter
			// of 1 rather than 2, so the two picks did not carry into this match.
			shown = host.Run("send Hud/PauseButton", "wait 1", "send Pause/Quit", "send PausePopUp/Yes", "wait 1", "send Map1/Tiles/Tile1", "wait 1", "send PreMatch/PlayButton", "wait 3", "show");
			Assert.Contains("label \"1\" UI Root/Menus/Hud/PowerUpCounter", shown);
		}
	}

	[Fact]
	public void APowerUpBoughtInPlaySwapsTwoStonesAndWaitsTwoCombinationsBeforeTheNextUse()
	{
		using (Host host = new Host().Start().Play(12, 3))
		{
			// Coins are set after Play so the prices below are traced from 100.
			PlayerDataController.Instance.SetCoins(100);
			// The touch opens the power-up popup, where SwtichTwoTiles costs 30 and TrapCancel is
			// still locked in world 1 progress.
			string shown = host.Run("touch 570 620", "wait 1", "show");
			Assert.Contains("label \"30\" UI Root/Menus/PowerUpPopUp/Panel/UIPowerUpPopUpButton_0_SwtichTwoTiles/Amount", shown);
			Assert.Contains("sprite powerup_slot_locked UI Root/Menus/PowerUpPopUp/Panel/UIPowerUpPopUpButton_10_TrapCancel/Sprite", shown);

			// The touches pick stones (0, 6) and (6, 0), a 5 and a 4 in the grid of the summary;
			// paying 30 takes coins from 100 to 70.
			host.Run("touch 45 650", "wait 1", "touch 151 537", "touch 489 199", "wait 1");
			Assert.Equal(70, PlayerDataController.Instance.Coins);
			Assert.Equal(4, ((NormalStone)StageManager.Instance.GameGrid.FindObjectByIndex(new Index(6, 0))).DiceNumber);
			Assert.False(Host.Open("m_uiPowerUpPopUp"));

			shown = host.Run("send Hud/PowerUpButton", "wait 1", "show");
			Assert.Contains("disabled button UI Root/Menus/PowerUpPopUp/Panel/UIPowerUpPopUpButton_0_SwtichTwoTiles", shown);
			// Once used, the button is disabled with a cooldown of 2 combinations.
			Assert.Contains("label \"2\" UI Root/Menus/PowerUpPopUp/Panel/UIPowerUpPopUpButton_0_SwtichTwoTiles/Cooldown", shown);
			host.Run("send PowerUpPopUp/CloseButton", "wait 1", "drag 489 537 433 537", "wait 4");
			// One combination brings the cooldown from 2 to 1.
			Assert.Equal(1, StageManager.Instance.GetPowerUpCooldown(PowerUpType.SwtichTwoTiles));
		}
	}

	/// <summary>
	/// Progress in world 6 opens every kind; stock is spent first, then a full gauge (leaving the stock), then coins; a
	/// free use costs nothing; GoBack works in the arena too; too few coins open need-to-buy and leave the game paused.
	/// </summary>
	[Fact]
	public void EachWayOfPayingForAPowerUp()
	{
		using (Host host = new Host().Start())
		{
			host.Run("wait 2");
			// World 6 progress is set before Play so that every power-up kind is open.
			PlayerDataController.Instance.SetCurrentWorld(6);
			host.Play(12, 3);
			PlayerDataController.Instance.SetCoins(100);
			PlayerDataController.Instance.AddPowerUp(PowerUpType.BonusAddOrSub, 1);
			string shown = host.Run("send Hud/PowerUpButton", "wait 1", "show");
			Assert.Contains("label \"1\" UI Root/Menus/PowerUpPopUp/Panel/UIPowerUpPopUpButton_5_BonusAddOrSub/Amount", shown);
			// With one in stock the power-up is taken from stock and the coins stay at 100.
			host.Run("send UIPowerUpPopUpButton_5_BonusAddOrSub", "wait 1");
			Assert.Equal(0, PlayerDataController.Instance.GetPowerUpAmount(PowerUpType.BonusAddOrSub));
			Assert.NotEqual(0, StageManager.Instance.GameBoard.NextMoveModifier);
			Assert.Equal(100, PlayerDataController.Instance.Coins);

			// A full gauge pays for the Shield although the stock of 0 is shown, and the stock of
			// 1 added after is left untouched.
			StageManager.Instance.GameGrid.addInGauge(100f);
			shown = host.Run("send Hud/PowerUpButton", "wait 1", "show");
			Assert.Contains("label \"0\" UI Root/Menus/PowerUpPopUp/Panel/UIPowerUpPopUpButton_3_Shield/Amount", shown);
			PlayerDataController.Instance.AddPowerUp(PowerUpType.Shield, 1);
			shown = host.Run("send UIPowerUpPopUpButton_3_Shield", "wait 1", "show");
			Assert.Contains("sprite jow_shield Managers/BossController/BossStage3/Avatar(Clone)/ShieldSprite", shown);
			Assert.False(StageManager.Instance.GaugeFullFilled);
			Assert.Equal(1, PlayerDataController.Instance.GetPowerUpAmount(PowerUpType.Shield));
			Assert.Equal(100, PlayerDataController.Instance.Coins);

			// Opening the popup with a list makes FreeMove free; using it opens the number popup,
			// and 2 is picked.
			UIMenuManager.Instance.OpenPowerUpPopUp(new List<PowerUpType> { PowerUpType.FreeMove });
			shown = host.Run("wait 1", "show");
			Assert.Contains("label \"1\" UI Root/Menus/PowerUpPopUp/Panel/UIPowerUpPopUpButton_0_FreeMove/Amount", shown);
			shown = host.Run("send UIPowerUpPopUpButton_0_FreeMove", "wait 1", "show");
			Assert.Contains("button sprite UIButtonNumber6 UI Root/Menus/SelectNumberPopUp/UIButtonNumber6", shown);
			Assert.Equal(100, PlayerDataController.Instance.Coins);
			host.Run("send UIButtonNumber2", "wait 3");

			host.Run("send Hud/PowerUpButton", "wait 1", "send UIPowerUpPopUpButton_9_Invincible", "wait 1");
			Assert.True(PlayerDataController.Instance.Invincible);
			// Invincible takes coins from 100 to 50.
			Assert.Equal(50, PlayerDataController.Instance.Coins);
			host.Run("send Hud/PowerUpButton", "wait 1", "send UIPowerUpPopUpButton_4_GoBack", "wait 1");
			Assert.False(Host.Open("m_uiPowerUpPopUp"));
			// GoBack closes the popup and starts a cooldown of 1 on the arena stage.
			Assert.Equal(1, StageManager.Instance.GetPowerUpCooldown(PowerUpType.GoBack));

			host.Run("send Hud/PowerUpButton", "wait 1", "send UIPowerUpPopUpButton_10_GoToTresor", "wait 1");
			Assert.True(Host.Open("m_needToBuyPopUp"));
			// Coins go from 50 to 30, so GoBack took 20; GoToTresor costs more than the 30 left,
			// so need-to-buy opens and the game stays paused.
			Assert.Equal(30, PlayerDataController.Instance.Coins);
			Assert.True(StageManager.Instance.IsPause);
		}
	}

	[Fact]
	public void APerStageLimitHoldsThroughCombinationsUntilTheStageStartsAgain()
	{
		using (Host host = new Host().Start().Play(12, 3))
		{
			PlayerDataController.Instance.SetCoins(100);
			host.Run("send Hud/PowerUpButton", "wait 1", "send UIPowerUpPopUpButton_1_LifeRestore", "wait 1", "drag 489 537 433 537", "wait 4");
			// LifeRestore costs 40, from 100 to 60, and the combination after it does not make it
			// usable again.
			Assert.Equal(60, PlayerDataController.Instance.Coins);
			Assert.False(StageManager.Instance.CanUsePowerUp(PowerUpType.LifeRestore));
			Assert.True(StageManager.Instance.CanUsePowerUp(PowerUpType.SwtichTwoTiles));
			string shown = host.Run("send Hud/PowerUpButton", "wait 1", "show");
			// A per-stage limit shows as "-" in place of a cooldown count.
			Assert.Contains("label \"-\" UI Root/Menus/PowerUpPopUp/Panel/UIPowerUpPopUpButton_1_LifeRestore/Cooldown", shown);

			// Restart through the pause popup and Play start the stage again, which makes
			// LifeRestore usable again.
			host.Run("send PowerUpPopUp/CloseButton", "wait 1", "send Hud/PauseButton", "wait 1", "send Pause/Restart", "wait 1", "send PausePopUp/Yes", "wait 4", "send PreMatch/PlayButton", "wait 1");
			Assert.True(StageManager.Instance.CanUsePowerUp(PowerUpType.LifeRestore));
		}
	}
}
