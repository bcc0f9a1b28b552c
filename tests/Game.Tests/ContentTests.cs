/*
 * Drives stages through Host's scripted commands and checks special stones, tiles and stage rules
 * through the StageManager, PlayerDataController and NewFlowController singletons. Each test opens
 * its stage through Play, which marks every tutorial as seen before the stage is loaded. Moves are
 * made in two ways: drag commands built from grid indices, or GameGrid.SelectNumber called
 * directly by Select. Select then waits and returns the "show" dump that the assertions search.
 * Tests that expect a loss hook OnEndLevel before acting and record the reason it reports.
 */
using System.Globalization;
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Special stones, tiles and stage kinds as a player meets them. Stone (x, y) is at screen
/// point (79 + 80.3 x, 79 + 80.3 y). Stages 1-5 and 1-6 list their grids: the pattern (x + 2y) % 6 + 1
/// with, in 1-5, twos at (0,6) and (2,5); in 1-6, bombs at (3,6) (4,6) (5,5) (2,5), a breakable wall at
/// (1,4), a wall at (3,4), a bubble at (0,3) and coins at (0,0) (1,0) (2,1). The player has seen the
/// tutorials. A number chosen in the number pop-up is
/// GameGrid.SelectNumber.
/// </summary>
public class ContentTests
{
	static Host Play(int stage)
	{
		// Starts the host and waits before touching player data. The tutorial flags are then set
		// before host.Play, so they are already in place when the stage loads.
		Host host = new Host().Start();
		host.Run("wait 2");
		for (int i = 0; i < Player.TutorialsSeen.Length; i++) Player.SetSeenTutorial(i);
		return host.Play(stage);
	}

	/// <summary>
	/// These getters read the singletons again on each access, so they follow whichever stage is
	/// currently loaded.
	/// </summary>
	static GameGrid Grid { get { return StageManager.Instance.GameGrid; } }
	static GameBoardNormal Board { get { return (GameBoardNormal)StageManager.Instance.GameBoard; } }
	static PlayerDataController Player { get { return PlayerDataController.Instance; } }

	static string At()
	{
		// Returns the GameObject name of the avatar's tile, such as "Tile_0_2", which is the form
		// the tests compare against.
		return Board.avatarInGame.MyBoardPosition.name;
	}

	static Tile TileAt(int i, int j)
	{
		return Board.GetTileByIndex(i, j);
	}

	static GameStone Stone(int x, int y)
	{
		return Grid.FindObjectByIndex(new Index(x, y));
	}

	static string Drag(int x, int y, int x2, int y2)
	{
		// Invariant culture keeps the decimal point a dot in the command. For example, Drag(5, 5,
		// 5, 6) gives "drag 480.5 480.5 480.5 560.8".
		return string.Format(CultureInfo.InvariantCulture, "drag {0} {1} {2} {3}", 79 + 80.3f * x, 79 + 80.3f * y, 79 + 80.3f * x2, 79 + 80.3f * y2);
	}

	static string Select(Host host, int number, float wait = 3)
	{
		// Skips the pop-up buttons entirely, then waits `wait` seconds (3 by default) so the move
		// settles before the dump is taken.
		Grid.SelectNumber(number);
		return host.Run("wait " + wait, "show");
	}

	/// <summary>
	/// A swap of two neighbouring stones that lines up three alike, found as a player looks for one.
	/// </summary>
	static string FindSwap()
	{
		// k holds the ObjectType of each normal stone and null for every other kind, so special
		// stones never count toward a match.
		string[,] k = new string[7, 7];
		for (int x = 0; x < 7; x++) for (int y = 0; y < 7; y++) k[x, y] = Stone(x, y) is NormalStone ? Stone(x, y).ObjectType : null;
		for (int x = 0; x < 7; x++) for (int y = 0; y < 7; y++) for (int d = 0; d < 2; d++)
		{
			// With d = 0 the partner is (x + 1, y), and with d = 1 it is (x, y + 1). For example,
			// (2, 3) pairs with (3, 3) and then with (2, 4).
			int x2 = x + 1 - d, y2 = y + d;
			// Skips pairs that run past the 7 x 7 grid or that involve a non-normal stone.
			if (x2 > 6 || y2 > 6 || k[x, y] == null || k[x2, y2] == null) continue;
			string a = k[x, y];
			k[x, y] = k[x2, y2];
			k[x2, y2] = a;
			// Checks every run of three in the swapped copy. i picks the line and j runs from 0 to
			// 4, so j + 2 stays within index 6. Runs are checked both along k[i, j..j+2] and along
			// k[j..j+2, i]. String == compares values, so matching type names match.
			bool match = Enumerable.Range(0, 7).Any(i => Enumerable.Range(0, 5).Any(j => k[i, j] != null && k[i, j] == k[i, j + 1] && k[i, j] == k[i, j + 2] || k[j, i] != null && k[j, i] == k[j + 1, i] && k[j, i] == k[j + 2, i]));
			// Undoes the trial swap before the next pair, so each later check starts from the real
			// grid.
			k[x2, y2] = k[x, y];
			k[x, y] = a;
			// Returns the first matching swap in scan order as a drag command. When no swap lines
			// up three, null is returned instead.
			if (match) return Drag(x, y, x2, y2);
		}
		return null;
	}

	[Fact]
	public void MatchedBombsBlowTheirNeighboursAndABombTheyHitBlowsOn()
	{
		using (Host host = Play(6))
		{
			// Moving the bomb at (5, 5) down to (5, 6) lines it up with the bombs at (3, 6) and
			// (4, 6). The short wait captures the state just after the blast.
			host.Run(Drag(5, 5, 5, 6), "wait 0.1");

			// The bomb at (2, 5) sits next to the matched bomb at (3, 6), and the breakable wall
			// at (1, 4) sits next to (2, 5). Both being gone shows the chain. The plain wall at
			// (3, 4) survives.
			Assert.Null(Stone(2, 5));
			Assert.Null(Stone(1, 4));
			Assert.IsType<WallStone>(Stone(3, 4));
			Assert.Null(Stone(0, 3));
			Assert.IsType<NormalStone>(Stone(0, 4));
			string shown = host.Run("wait 2", "show");
			Assert.Contains("button sprite UIButtonNumber1", shown);
			Assert.Contains("sprite Wall GameCamera/GridContent/GameGrid/Wall(Clone)/Sprite (320,400)", shown);
			// One dump line per grid cell, 49 for 7 x 7, once the refill has finished.
			Assert.Equal(49, Host.Lines(shown, "GameCamera/GridContent/GameGrid/"));
		}
	}

	[Fact]
	public void ThreeCoinsMatchedGiveACoinEach()
	{
		using (Host host = Play(6))
		{
			// Swapping (2, 1) with (2, 0) puts a coin beside the coins at (0, 0) and (1, 0).
			Assert.Contains("label \"3\" UI Root/Menus/Hud/CoinsLabel", host.Run(Drag(2, 1, 2, 0), "wait 2", "show"));
			Assert.Equal(3, Player.Coins);
			// Matching coins does not move the avatar off the start tile.
			Assert.Equal("Tile_0_0", At());
		}
	}

	[Fact]
	public void AKeyMatchedWithTheLockThatADoorBringsOpensTheDoor()
	{
		using (Host host = Play(8))
		{
			Select(host, 2);
			GameStone key = Enumerable.Range(0, 49).Select(i => Stone(i % 7, i / 7)).Single(s => s is KeyStone);
			// The lock is looked up two rows above the key. Dragging the key up by one row then
			// puts it beside the lock.
			GameStone lockStone = Stone(key.MyIndex.X, key.MyIndex.Y - 2);
			Assert.IsType<LockStone>(lockStone);
			Assert.Equal("Key1", key.ObjectType);
			Select(host, 4);
			Assert.Equal("Tile_0_2", At());
			Assert.True(TileAt(0, 5).Locked);

			host.Run(Drag(key.MyIndex.X, key.MyIndex.Y, key.MyIndex.X, key.MyIndex.Y - 1), "wait 3");

			Assert.False(TileAt(0, 5).Locked);
			Assert.DoesNotContain(Enumerable.Range(0, 49).Select(i => Stone(i % 7, i / 7)), s => s is KeyStone || s is LockStone);
			// Rolls exactly the distance to tile 6. For example, from IndexJ 2 it selects 4.
			Select(host, 6 - Board.avatarInGame.MyBoardPosition.IndexJ);
			Assert.Equal("Tile_0_6", At());
		}
	}

	[Fact]
	public void LandingOnATrapHurtsAndPlayGoesOnAfterItsSplash()
	{
		using (Host host = Play(5))
		{
			// Swapping (2, 5) and (2, 6) puts a two beside the twos at (0, 6) and (1, 6). The
			// avatar ends on Tile_0_2 having lost 20 health.
			string shown = host.Run(Drag(2, 5, 2, 6), "wait 1.5", "show");

			Assert.Equal("Tile_0_2", At());
			Assert.Equal(80, Player.CurrentCharacterHealth);
			Assert.Contains("label \"80%\" UI Root/Menus/Hud/LifeBar/healthLabel", shown);
			Assert.Contains("sprite trap_damage_splash UI Root/Menus/Hud/TrapDamage", shown);
			// Input stays blocked while the splash is showing. After one more second the splash is
			// gone and input is allowed again.
			Assert.False(StageManager.Instance.CanInteract);
			Assert.DoesNotContain("TrapDamage", host.Run("wait 1", "show"));
			Assert.True(StageManager.Instance.CanInteract);
		}
	}

	[Fact]
	public void ASnareHoldsTheAvatarUntilItsRoundsRunOut()
	{
		using (Host host = Play(5))
		{
			Assert.Contains("sprite Start UI Root/Menus/Hud/TrapSnare/Vines", Select(host, 4));
			Assert.Equal(AvatarBoard.InjuredState.Snared, Board.avatarInGame.AvatarInjured);
			// Two rolls while snared leave the avatar where it is. The third roll moves it the
			// full 3, from tile 4 to tile 7.
			Select(host, 3);
			Select(host, 3);
			Assert.Equal("Tile_0_4", At());
			Select(host, 3);
			Assert.Equal("Tile_0_7", At());
		}
	}

	[Fact]
	public void ASlowTrapOfTwoRoundsTakesTwoOffTwoRollsAndTheDeathTileLoses()
	{
		using (Host host = Play(5))
		{
			NewFlowController.LoseGameReason reason = NewFlowController.LoseGameReason.None;
			NewFlowController.Instance.OnEndLevel += (w, s, win, r) => reason = r;
			Select(host, 6);
			Assert.Equal(AvatarBoard.InjuredState.Slowed, Board.avatarInGame.AvatarInjured);
			// While slowed, each roll of 3 moves the avatar only 1 tile. It goes from tile 6 to 7,
			// then to 8, which is the death tile.
			Select(host, 3);
			Assert.Equal("Tile_0_7", At());
			Select(host, 3);

			Assert.Equal("Tile_0_8", At());
			Assert.Equal(NewFlowController.LoseGameReason.LandOnDeathTile, reason);
			Assert.True(Host.Open("m_uiResultsLose"));
		}
	}

	[Fact]
	public void MatchingTheSlowTrapsStoneDoesNotFreeTheSlowedAvatar()
	{
		using (Host host = Play(5))
		{
			Select(host, 6);
			// Makes grid moves and a pop-up choice after the avatar has been slowed. The avatar is
			// still on tile 6 and still slowed afterwards.
			host.Run("key B", "wait 1", Drag(2, 1, 3, 1), "wait 3", "send SelectNumberPopUp/UIButtonNumber1", "wait 3", "key B", "wait 1", Drag(0, 0, 0, 1), "wait 3");

			Assert.Equal("Tile_0_6", At());
			Assert.Equal(AvatarBoard.InjuredState.Slowed, Board.avatarInGame.AvatarInjured);
		}
	}

	[Fact]
	public void ABonusGivesItsShieldAndATreasureItsCoinsOnce()
	{
		using (Host host = Play(3))
		{
			// A 2-second wait catches the bonus splash while it is still up. One more second
			// later, the shield sprite is showing.
			Assert.Contains("sprite bonus_lifePlus UI Root/Menus/Hud/BonusAnimator/bonusSplash(Clone)/Badge/lifePlusObject(Clone)", Select(host, 3, 2));
			Assert.Contains("sprite jow_shield", host.Run("wait 1", "show"));
			Assert.True(StageManager.Instance.CanInteract);
			Select(host, 3);
			Assert.Equal(20, Player.Coins);
			// The avatar ends on Tile_0_6 again and coins stay at 20, so the treasure paid out
			// only once.
			Select(host, 6);

			Assert.Equal("Tile_0_6", At());
			Assert.Equal(20, Player.Coins);
		}
	}

	[Fact]
	public void TheMysteryRouletteShowsItsResultAndAppliesIt()
	{
		using (Host host = Play(10))
		{
			MysteryTile.MysteryResult result = MysteryTile.MysteryResult.None;
			Board.OnSolveMystery += r => result = r;
			string shown = Select(host, 4, 3);

			Assert.Equal(MysteryTile.MysteryResult.Reverse, result);
			Assert.Contains("sprite roulette_reverse UI Root/Menus/Hud/Roulette/rouletteSplash(Clone)/Badge/reverseObject(Clone)", shown);
			Assert.False(StageManager.Instance.CanInteract);
			host.Run("wait 1");
			Assert.True(StageManager.Instance.CanInteract);
			Select(host, 3);
			// Reverse makes the next roll of 3 go backwards: 4 - 3 = 1.
			Assert.Equal("Tile_0_1", At());
		}
	}

	[Fact]
	public void AMysteryLandedOnWhileInvincibleIsSolvedOnceWhenLandedOnAgain()
	{
		using (Host host = Play(10))
		{
			int solves = 0;
			Board.OnSolveMystery += r => solves++;
			host.Run("key F12");
			Select(host, 4);
			host.Run("wait 3");
			Select(host, 1);
			// Reversed by hand, the avatar steps from tile 5 back onto the mystery tile at 4. The
			// mystery counts as solved only this once.
			Board.ReverseMovement = true;
			Select(host, 1);

			Assert.Equal("Tile_0_4", At());
			Assert.Equal(1, solves);
		}
	}

	[Fact]
	public void AHurtPlayerAtFullLivesCanDrawLifePlusFromTheMystery()
	{
		using (Host host = Play(10))
		{
			MysteryTile mystery = TileAt(0, 4).GetComponentInChildren<MysteryTile>();
			// Zeroes every other outcome chance so the roulette can only draw from what is left.
			// SetHealth(-20) lowers health so a refill can show.
			mystery.trapTileChance = mystery.doubleDiceChance = mystery.reverseChance = mystery.shieldBonusChance = mystery.doubleGaugeBonusChance = 0;
			Player.SetHealth(-20);
			string shown = Select(host, 4, 3);

			Assert.Contains("sprite roulette_lifePlus UI Root/Menus/Hud/Roulette/rouletteSplash(Clone)/Badge/lifePlusObject(Clone)", shown);
			host.Run("wait 3");
			Assert.True(Player.CurrentCharacterHealth > 80);
		}
	}

	[Fact]
	public void AShortcutTakesTheAvatarToItsTargetOnTheFirstRow()
	{
		using (Host host = Play(10))
		{
			Select(host, 2);

			Assert.Equal("Tile_0_9", At());
		}
	}

	[Fact]
	public void AnOddRollTakesTheCrossroadsBranch()
	{
		using (Host host = Play(10))
		{
			Assert.Contains("Tile_0_6/tileCrossroads(Clone)/BottomRight_TopRight/Icon", Select(host, 6));
			Assert.Equal("Tile_0_6", At());
			// An odd roll of 3 from the crossroads on tile 6 leads into column 1, ending at
			// Tile_1_8.
			Select(host, 3);

			Assert.Equal("Tile_1_8", At());
		}
	}

	[Fact]
	public void APressureSwitchOpensItsDoorForAWhileAndAPressureTrapHitsTheAvatarInItsArea()
	{
		using (Host host = Play(11))
		{
			Select(host, 2);
			Assert.False(TileAt(0, 4).Locked);
			Select(host, 3);
			Assert.Equal("Tile_0_5", At());
			string shown = Select(host, 1);
			Assert.Contains("Tile_0_9/tileTrap2(Clone)/Damage/Icon", shown);
			Select(host, 3);

			Assert.Equal("Tile_0_9", At());
			// Health is unchanged on arrival at tile 9. The trap hits 20 only after the 5-second
			// wait, and by then the door on tile 4 has locked again.
			Assert.Equal(100, Player.CurrentCharacterHealth);
			host.Run("wait 5");
			Assert.Equal(80, Player.CurrentCharacterHealth);
			Assert.True(TileAt(0, 4).Locked);
		}
	}

	[Fact]
	public void LimitedMovesCountDownOnTheHudAndRunningOutLoses()
	{
		using (Host host = Play(4))
		{
			NewFlowController.LoseGameReason reason = NewFlowController.LoseGameReason.None;
			NewFlowController.Instance.OnEndLevel += (w, s, win, r) => reason = r;
			Assert.Contains("label \"7\" UI Root/Menus/Hud/TimerLabel", host.Run(FindSwap(), "wait 2", "show"));
			// Plays up to 30 turns while the stage is running. finish names the button that would
			// reach tile 11 from the current tile, and its trailing space stops "1 " from matching
			// "10". Any other number button is touched at its centre, parsed from the "(x,y)" at
			// the end of its line; for example "(320,400)" becomes "touch 320 400". With no button
			// shown, another swap is made. This way the stage ends only when the moves run out.
			for (int i = 0; i < 30 && StageManager.Instance.IsPlaying; i++)
			{
				string finish = "button sprite UIButtonNumber" + (11 - Board.avatarInGame.MyBoardPosition.IndexJ) + " ";
				string number = host.Run("wait 2", "show").Split('\n').FirstOrDefault(l => l.StartsWith("button sprite UIButtonNumber") && !l.StartsWith(finish));
				host.Run(number != null ? "touch " + number.Split('(')[1].TrimEnd(')').Replace(',', ' ') : FindSwap());
			}

			Assert.Equal(0, Grid.CurrentAmountOfMoves);
			Assert.Equal(NewFlowController.LoseGameReason.NoMoreMoves, reason);
			Assert.True(Host.Open("m_uiResultsLose"));
		}
	}

	[Fact]
	public void StaminaMovesOnAFullGaugeAndAnEarthquakeShakesTheAvatarBack()
	{
		using (Host host = Play(7))
		{
			host.Run("key F5", "key F5", "wait 2");
			Assert.Equal("Tile_0_1", At());
			// Two F5 presses fill the gauge, which moves the avatar one tile; afterwards the gauge
			// is at 20.
			Assert.Equal(20f, Grid.GaugeValue);
			Assert.Contains("UI Root/Menus/Hud/TimerLabel", host.Run("show"));

			host.Run("wait 20");

			// After 20 seconds the earthquake has shaken the avatar back to the start and emptied
			// the gauge.
			Assert.Equal("Tile_0_0", At());
			Assert.Equal(0f, Grid.GaugeValue);
		}
	}

	[Fact]
	public void TheFollowerSetsOffAfterItsWaitAndCatchingTheAvatarLoses()
	{
		using (Host host = Play(9))
		{
			NewFlowController.LoseGameReason reason = NewFlowController.LoseGameReason.None;
			NewFlowController.Instance.OnEndLevel += (w, s, win, r) => reason = r;
			// The longer 6-second wait leaves the follower still idle on the start tile. It is
			// moving 3 seconds later and catches the avatar within 4 more.
			Select(host, 3, 6);
			Assert.False(Board.follower.m_canMove);
			Assert.Equal("Tile_0_0", Board.follower.MyBoardPosition.name);
			host.Run("wait 3");
			Assert.True(Board.follower.m_canMove);
			host.Run("wait 4");

			Assert.Equal(NewFlowController.LoseGameReason.FollowerHit, reason);
			Assert.True(Host.Open("m_uiResultsLose"));
		}
	}

	[Fact]
	public void TheGroundFallsBehindTheAvatarAndTakesItIfItStays()
	{
		using (Host host = Play(11))
		{
			NewFlowController.LoseGameReason reason = NewFlowController.LoseGameReason.None;
			NewFlowController.Instance.OnEndLevel += (w, s, win, r) => reason = r;
			// After 14 seconds the start tile has fallen but the avatar's tile has not. Five more
			// seconds take that tile too and end the stage.
			Select(host, 1, 14);
			Assert.True(TileAt(0, 0).Fallen);
			Assert.False(TileAt(0, 1).Fallen);
			Assert.True(StageManager.Instance.IsPlaying);
			host.Run("wait 5");

			Assert.True(TileAt(0, 1).Fallen);
			Assert.Equal(NewFlowController.LoseGameReason.GroundFell, reason);
		}
	}
}
