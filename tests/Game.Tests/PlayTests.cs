/*
 * Plays level 1-1's board by drags and touches at screen points and checks the stones, the
 * avatar's tile, the moves and the gauge. Row reads one grid row left to right, with y 0 the
 * bottom row and y 6 the top.
 */
using System.Linq;
using UnityEngine;
using Xunit;

/// <summary>
/// Level 1-1 as a player plays it. Its grid (rows top to bottom) is 4124414 2421343 1443631 6141143
/// 3515665 3526536 5323662; stone (x, y) is at screen point (79 + 80.3 x, 79 + 80.3 y). Its path runs
/// seven tiles from Start (Tile_0_0) to End (Tile_2_3).
/// </summary>
public class PlayTests
{
	static GameGrid Grid { get { return StageManager.Instance.GameGrid; } }

	static string Row(int y)
	{
		return string.Concat(Enumerable.Range(0, 7).Select(x => ((NormalStone)Grid.FindObjectByIndex(new Index(x, y))).DiceNumber));
	}

	static string AvatarTile()
	{
		return StageManager.Instance.GameBoard.avatarInGame.MyBoardPosition.name;
	}

	[Fact]
	public void PlayFillsTheStageGridAndAMatchingDragBlowsAndRefills()
	{
		using (Host host = new Host().Start().Play())
		{
			Assert.Equal(49, Host.Lines(host.Run("show"), "GameGrid/Normal"));
			Assert.Equal("4124414", Row(6));
			Assert.Equal("5323662", Row(0));
			Assert.Equal(Tile.TileType.Start, StageManager.Instance.GameBoard.avatarInGame.MyBoardPosition.m_type);

			// (561,561) and (481,561) are stones (6,6) and (5,6). Swapping them turns the top row
			// 4124414 into 4124441, three 4s at x 3 to 5.
			string shown = host.Run("drag 561 561 481 561", "wait 3", "show");

			Assert.Equal(49, Host.Lines(shown, "GameGrid/Normal"));
			Assert.Contains("sprite NormalOne GameCamera/GridContent/GameGrid/NormalOne(Clone)/Sprite (561,561)", shown);
			Assert.NotEqual("444", Row(6).Substring(3, 3));
			Assert.Equal("2421343", Row(5));
		}
	}

	[Fact]
	public void OneDiceValueWalksTheAvatarThatManyTilesAndFillsTheGauge()
	{
		using (Host host = new Host().Start().Play())
		{
			// The three 4s walk the avatar 4 tiles, to Tile_0_4, and add 4 to the gauge.
			host.Run("drag 561 561 481 561", "wait 3");

			Assert.Equal("Tile_0_4", AvatarTile());
			Assert.Equal(4f, Grid.GaugeValue);
			Assert.True(Grid.FilledBar.GetComponentInChildren<tk2dUIProgressBar>().Value > 0f);
			Assert.False(Host.Open("m_uiSelectNumberPopUp"));
		}
	}

	[Fact]
	public void ASwapWithoutAMatchBouncesBackAndCostsNothing()
	{
		using (Host host = new Host().Start().Play())
		{
			string before = host.Run("show");
			// Stones (2,3) and (2,4) both hold 4, so the swap leaves the board unchanged.
			string during = host.Run("drag 240 320 240 400 4", "show");
			string after = host.Run("wait 1", "show");

			Assert.NotEqual(before, during);
			Assert.Equal(before, after);
			Assert.Equal(Grid.MaxAmountOfMoves, Grid.CurrentAmountOfMoves);
			Assert.Equal("Tile_0_0", AvatarTile());
			Assert.True(Grid.AcceptClick);
		}
	}

	[Fact]
	public void StonesFallingIntoAMatchBlowInTheSameMove()
	{
		using (Host host = new Host().Start().Play())
		{
			int blows = 0;
			Grid.OnExplodeStones += e => blows++;

			// Swapping the 2 at (6,0) with the 6 at (6,1) turns the bottom row into 5323666.
			host.Run("drag 561 79 561 159", "wait 4");

			Assert.Equal(2, blows);
			Assert.Equal("Tile_2_4", AvatarTile());
		}
	}

	[Fact]
	public void TwoDiceValuesAreChosenInThePopUpAndTheChoiceReachesTheEnd()
	{
		using (Host host = new Host().Start().Play())
		{
			host.Run("drag 561 561 481 561", "wait 3");
			// Swapping (0,0) and (1,0) gives column 0 a 3,3,3 and column 1 a 5,5,5 from the
			// bottom, so the pop-up offers 3 and 5.
			string shown = host.Run("drag 79 79 159 79", "wait 3", "show");

			Assert.Contains("button sprite UIButtonNumber3", shown);
			Assert.Contains("button sprite UIButtonNumber5", shown);
			Assert.Equal(4, Host.Lines(shown, "sprite number_off"));
			Assert.False(Grid.AcceptClick);

			host.Run("touch 520 540", "wait 4");

			Assert.Equal("Tile_2_3", AvatarTile());
			Assert.False(StageManager.Instance.IsPlaying);
			Assert.True(Host.Open("m_uiResultsWin"));
			Assert.True(PontuationManager.Instance.Score > 0);
		}
	}
}
