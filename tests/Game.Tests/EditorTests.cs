/*
 * Drives the level editor scene through host commands and saves stages into a private copy of the
 * asset folder. The constructor copies every file from the data path into a temporary folder with
 * a fresh GUID, points Engine.DataPath there, and starts the editor scene. Dispose resets the path
 * and deletes the copy. Field, Load and Save work the IMGUI fields and buttons; Saved reads a
 * stage file back so tests can compare whole files or search their XML. BoardViewAndDebugTests, in
 * the same file, plays stage 1-1 to check board dragging, camera follow and the development debug
 * panel.
 */
using System;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

/// <summary>
/// The level editor as a designer drives it: IMGUI clicks on the panel at the right (tabs File 377, GameMode 452,
/// Board 527, Grid 602 at y 12) and touches on the board and grid editors at the left. Stages are saved into a
/// temporary copy of Assets. Board tile (i, j) is at screen (40 + 46 (i + j), 450 + 28 (j - i)); grid cell (0, 0)
/// at (39, 289).
/// </summary>
public class EditorTests : IDisposable
{
	readonly string assets = Path.Combine(Path.GetTempPath(), "editor-assets-" + Guid.NewGuid().ToString("N"));
	readonly Host host;

	public EditorTests()
	{
		// Resets the path before reading it, so the copy is taken from the path Engine reports
		// after the reset.
		Engine.DataPath = null;
		foreach (string f in Directory.GetFiles(Engine.DataPath, "*", SearchOption.AllDirectories))
		{
			// Keeps each file's place relative to the data path. For example,
			// Resources/Stages/x.txt lands at the same relative path under assets.
			string to = Path.Combine(assets, Path.GetRelativePath(Engine.DataPath, f));
			Directory.CreateDirectory(Path.GetDirectoryName(to));
			File.Copy(f, to);
		}
		// Switched only after the copy is complete, so the editor started next reads from and
		// writes to the copy.
		Engine.DataPath = assets;
		host = new Host().Start(Scenes.Editor);
		host.Run("wait 1");
	}

	public void Dispose()
	{
		host.Dispose();
		Engine.DataPath = null;
		Directory.Delete(assets, true);
	}

	void Field(int x, int y, string text)
	{
		// Clicks the field, then sends 20 backspaces to clear up to 20 existing characters before
		// typing the new text. Longer existing text would not be fully cleared.
		host.Run("click " + x + " " + y, "type " + new string('\b', 20) + text, "wait 0.1");
	}

	void Load(string stage)
	{
		Field(522, 62, stage);
		// Presses the Load button on the same row as the name field.
		host.Run("click 370 62", "wait 0.1");
	}

	void Save(string stage)
	{
		// Opens the File tab first, since the save name field and button are on that tab.
		host.Run("click 377 12");
		Field(522, 87, stage);
		host.Run("click 370 87", "wait 0.1");
	}

	string Saved(string stage)
	{
		// Stage names may contain folders. For example, "Monde_1/level1-1" reads
		// Resources/Stages/Monde_1/level1-1.txt under the copy.
		return File.ReadAllText(Path.Combine(assets, "Resources/Stages", stage + ".txt"));
	}

	static string Rows()
	{
		GameGrid grid = StageManager.Instance.GameGrid;
		// Builds one string of dice digits per row y, with x running from 0 to 6, and joins the
		// rows with spaces. The cast throws if any cell holds a stone other than a normal one.
		return string.Join(" ", Enumerable.Range(0, 7).Select(y => string.Concat(Enumerable.Range(0, 7).Select(x => ((NormalStone)grid.FindObjectByIndex(new Index(x, y))).DiceNumber))));
	}

	[Fact]
	public void FileTabLoadsAStageSavesItAsLoadedStartsANewOneAndReloadsTheArt()
	{
		Load("Monde_1/level1-1");
		string shown = host.Run("show");

		// 49 normal stone sprites, one per cell of the 7 x 7 grid.
		Assert.Equal(49, Regex.Matches(shown, @"sprite Normal\w+ GameGridEditor/GameStone\d_\d/Stone").Count);
		Assert.Contains("gui TextField (x:422.00, y:25.00, width:50.00, height:30.00) \"7\"", shown);
		Save("copy");
		Load("copy");
		Save("again");
		// Saving, loading the copy and saving again gives identical text, so a round trip keeps
		// everything.
		Assert.Equal(Saved("copy"), Saved("again"));
		Assert.Contains("<worldName>world_1</worldName>", Saved("copy"));

		// Starts a new stage and empties the board on the Board tab; the size field then reads 0.
		host.Run("click 370 112", "click 527 12", "click 347 130", "wait 0.1");
		shown = host.Run("show");
		Assert.DoesNotContain("GameBoardEditor/Tiles", shown);
		Assert.Contains("gui TextField (x:422.00, y:115.00, width:50.00, height:30.00) \"0\"", shown);
		host.Run("click 602 12");
		Field(447, 40, "7");
		Field(547, 40, "7");
		// Sets the grid to 7 x 7 and applies the size with OK.
		host.Run("click 597 40", "wait 0.1");
		Save("new");
		Assert.DoesNotContain("NormalStone", Saved("new"));

		string art = Path.Combine(assets, "Resources/ExternalAssets/TileAssets/");
		// A second art set, named forest, is made by copying the existing sprite data and image.
		File.Copy(art + "newTilesSprites.txt", art + "forest.txt");
		File.Copy(art + "newTilesSprites.png", art + "forest.png");
		// Reloads the art from the File tab; the Board tab then lists both sets.
		host.Run("click 377 12", "click 370 137", "click 527 12", "click 609 157", "wait 0.1");
		Assert.Contains("[newTilesSprites|forest]", host.Run("show"));
		host.Run("click 497 207", "wait 0.1");
		Save("forest");
		Assert.Contains("name=\"TilesSpriteCollectionKey\" value=\"forest\"", Saved("forest"));
	}

	[Fact]
	public void BoardTabPaintsTilesEditsTheirDataSetsThePathAndPlacesScenery()
	{
		host.Run("click 377 12", "click 370 112", "click 527 12");
		Field(447, 130, "1");
		Field(547, 130, "3");
		// Tile (i, j) sits at (40 + 46 (i + j), 450 + 28 (j - i)). For example, (40, 450) is (0,
		// 0), (86, 478) is (0, 1) and (132, 506) is (0, 2) on the 1 x 3 board.
		host.Run("click 597 130", "wait 0.1", "touch 40 450", "touch 132 506", "click 472 325", "wait 0.1", "touch 86 478", "click 370 262");
		host.Run("touch 40 450", "click 370 312", "touch 132 506", "click 370 337", "touch 86 478");
		Field(572, 312, "25");
		host.Run("click 472 210", "touch 40 450", "wait 0.1");
		string shown = host.Run("show");

		Assert.Contains("sprite tileBonus GameBoardEditor/Tiles/TileLine_0/Tile_0_1/tileBonus(Clone) (86,478)", shown);
		Assert.Contains("gui Toggle (x:322.00, y:300.00, width:100.00, height:25.00) \"Start\" True", shown);
		Assert.Contains("gui TextField (x:397.00, y:350.00, width:75.00, height:25.00) \"0\"", shown);
		Assert.Contains("gui TextField (x:547.00, y:350.00, width:75.00, height:25.00) \"1\"", shown);
		// Selecting tile (0, 1) again shows the refill of 25 typed earlier, so the edit was kept
		// on the tile.
		host.Run("touch 86 478", "wait 0.1");
		Assert.Contains("gui TextField (x:522.00, y:300.00, width:100.00, height:25.00) \"25\"", host.Run("show"));

		host.Run("click 572 100", "click 370 237", "click 498 337", "wait 0.1", "touch 100 300", "wait 0.1");
		Assert.Contains("sprite bush GameBoardEditor/Background/SpriteElementEditor(Clone) (100,300)", host.Run("show"));
		host.Run("click 472 100", "wait 0.1");
		// The scenery object is no longer listed in the dump, yet the saved file below still holds
		// its sprite entry.
		Assert.DoesNotContain("SpriteElementEditor", host.Run("show"));
		Save("board");
		Assert.Contains("<tile type=\"BonusTileMemberData\">", Saved("board"));
		Assert.Contains("<property type=\"System.Int32\" name=\"HealthToRefill\" value=\"25\" />", Saved("board"));
		Assert.Contains("<sprite spriteIndex=\"2\" px=\"120\" py=\"-300\" pz=\"110\" />", Saved("board"));
	}

	[Fact]
	public void AMysteryTilesTrapChanceFromTheBoardTabReachesThePlayTest()
	{
		Load("Monde_1/level1-10");
		// (224, 562) solves to i + j = 4 and j - i = 4, which is tile (0, 4), the mystery tile
		// checked below.
		host.Run("click 527 12", "click 372 262", "touch 224 562", "wait 0.1");
		Field(572, 337, "100000");
		// Play is pressed from the File tab; the 3-second wait lets the stage load.
		host.Run("click 377 12", "click 370 162", "wait 3");

		Assert.Equal(100000, StageManager.Instance.GameBoard.GetTileByIndex(0, 4).GetComponentInChildren<MysteryTile>().trapTileChance);
	}

	[Fact]
	public void GridTabSetsChancesAndStonesAndTheGameModeReachesTheFileAndThePlayTest()
	{
		Load("Monde_1/level1-1");
		host.Run("click 472 67", "wait 0.1");
		Field(572, 242, "5");
		host.Run("click 372 705", "wait 0.1", "touch 39 289", "click 370 442", "touch 39 289", "wait 0.1");
		string shown = host.Run("show");
		Assert.Contains("gui TextField (x:522.00, y:455.00, width:100.00, height:25.00) \"Bomb\"", shown);
		Assert.Contains("sprite Bomb GameGridEditor/GameStone0_0/Stone", shown);

		// The Game Mode tab at x 452 selects the limited moves mode, and 12 is then typed as the
		// move count.
		host.Run("click 452 12", "click 584 37", "wait 0.1", "click 400 87", "click 584 37", "wait 0.1");
		Field(572, 77, "12");
		Save("grid");
		string saved = Saved("grid");
		Assert.Contains("<gameMode>LimitedMoves</gameMode>", saved);
		Assert.Contains("<property type=\"System.Int32\" name=\"AmountOfMoves\" value=\"12\" />", saved);
		Assert.Contains("<StoneChance typeName=\"Coin\" value=\"5\" />", saved);
		// Only the first 120 characters after <Stones> are searched, so the bomb must be the first
		// stone record, the one placed at cell (0, 0).
		Assert.Contains("<SerializableStoneData type=\"BombStone\" specType=\"Bomb\"", saved.Substring(saved.IndexOf("<Stones>"), 120));

		Assert.Contains("label \"12MOVES LEFT\" UI Root/InGameLevelEditor/TimedLabel", host.Run("click 370 162", "wait 3", "show"));
	}

	[Fact]
	public void PlayTestsTheStageFromTheEditorAndGoesBack()
	{
		Load("Monde_1/level1-1");
		host.Run("click 377 12", "click 370 162", "wait 3");
		string shown = host.Run("show");

		Assert.Equal(49, Host.Lines(shown, "GameContent(Clone)/GameCamera/GridContent/GameGrid/Normal"));
		Assert.Equal("5323662", Rows().Substring(0, 7));
		Assert.Contains("gui Button (x:322.00, y:25.00, width:300.00, height:25.00) \"BackToEditor\"", shown);
		// Grid cell (x, y) sits at 79 + 80.3 per step, so this drag swaps (6, 6) with (5, 6). The
		// resulting match moves the avatar to tile 4.
		host.Run("drag 561 561 481 561", "wait 3");
		Assert.Equal("Tile_0_4", StageManager.Instance.GameBoard.avatarInGame.MyBoardPosition.name);

		// BackToEditor, at (470, 37), removes the game content and restores the editor's Play
		// button.
		shown = host.Run("click 470 37", "wait 0.1", "show");
		Assert.DoesNotContain("GameContent(Clone)/GameCamera", shown);
		Assert.Contains("gui Button (x:322.00, y:150.00, width:100.00, height:25.00) \"Play\"", shown);
	}

	[Fact]
	public void ASavedStageLoadsAsSavedAlsoWithANonSquareGrid()
	{
		Load("Monde_1/level1-1");
		Field(447, 40, "5");
		host.Run("click 597 40", "wait 0.1");
		Save("wide");
		Load("wide");

		// Width 5 with height 7 gives 35 stones.
		Assert.Equal(35, Regex.Matches(host.Run("show"), @"GameGridEditor/GameStone\d_\d/Stone").Count);
		Save("wide2");
		Assert.Equal(Saved("wide"), Saved("wide2"));
		StageData original = AssetManager.Instance.LoadStageFromFile("Monde_1/level1-1"), wide = AssetManager.Instance.LoadStageFromFile("wide");
		Assert.Equal(new[] { 5, 7 }, new[] { wide.GridElements.Size.X, wide.GridElements.Size.Y });
		for (int x = 0; x < 5; x++)
		{
			// Each of the first five columns keeps the original stone kinds in order.
			Assert.Equal(original.GridElements.GameStones[x].Select(s => s.SpecializationType), wide.GridElements.GameStones[x].Select(s => s.SpecializationType));
		}
	}

	[Fact]
	public void APressureTrapWithNoAreaAndADoorColourLoadBackAsSaved()
	{
		Load("Monde_1/level1-8");
		host.Run("click 527 12", "wait 0.1", "click 472 462", "wait 0.1", "touch 86 478");
		Save("traps");
		host.Run("click 370 112", "wait 0.1");
		Load("traps");
		// (270, 590) solves to tile (0, 5). After the reload, its field shows 1.
		host.Run("click 527 12", "wait 0.1", "click 370 262", "wait 0.1", "touch 270 590", "wait 0.1");
		string shown = host.Run("show");

		Assert.Contains("sprite tileSwitchOn GameBoardEditor/Tiles/TileLine_0/Tile_0_1/tilePressureTrap(Clone) (86,478)", shown);
		Assert.Contains("gui TextField (x:522.00, y:325.00, width:100.00, height:25.00) \"1\"", shown);
	}

	[Fact]
	public void TypedSizesChangeTheStageOnlyWithOK()
	{
		Load("Monde_1/level1-1");
		Save("copy");
		// Sizes are typed into both the grid and board fields without pressing OK. The saved file
		// matches the copy, so typing alone changes nothing.
		host.Run("click 602 12", "click 447 40", "type 9", "click 527 12", "click 447 130", "type 9", "wait 0.1");
		Save("typed");

		Assert.Equal(Saved("copy"), Saved("typed"));
	}

	[Fact]
	public void PlayTestsABossStageInItsWorldsArenaWhereASwitchHurtsTheBossAndGoesBack()
	{
		Load("Monde_4/level4-12");
		// A fixed seed makes the boss stage's random outcomes repeat from run to run.
		Engine.Seed = 1;
		string shown = host.Run("click 377 12", "click 370 162", "wait 3", "show");
		Assert.Contains("sprite jow Managers/BossController/BossStage4/Avatar(Clone)/NormalSprite", shown);
		Assert.Contains("sprite boss_face_4 UI Root/InGameLevelEditor/BossHud/boss_face_4", shown);
		Assert.Equal(4, Host.Lines(shown, "sprite boss_life UI Root"));

		host.Run("drag 240 240 240 320", "wait 4", "send SelectNumberPopUp/UIButtonNumber1", "wait 4", "drag 79 79 159 79", "wait 4", "send SelectNumberPopUp/UIButtonNumber5", "wait 5");
		shown = host.Run("show");
		Assert.Contains("sprite tileSwitchOff Managers/BossController/BossStage4/Board/Row13/Tile_1_4", shown);
		// The switch took one boss life, bringing the count from 4 to 3.
		Assert.Equal(3, Host.Lines(shown, "sprite boss_life UI Root"));

		shown = host.Run("click 470 37", "wait 0.1", "show");
		Assert.DoesNotContain("BossStage4", shown);
		Assert.DoesNotContain("BossHud", shown);
		Assert.Contains("\"LoadXML\"", shown);
	}

	[Fact]
	public void PlayTestingTwiceGivesTheSameGridAndLeavesTheStageWholeAndTheEndReturnsToTheEditor()
	{
		Load("Monde_1/level1-1");
		host.Run("click 377 12", "click 370 162", "wait 3");
		string first = Rows(), saved = Saved("Monde_1/level1-1");
		host.Run("click 470 37", "wait 0.1", "click 370 162", "wait 3");

		Assert.Equal(first, Rows());
		// Play testing leaves the stage file on disk untouched, and a second play test deals the
		// same grid.
		Assert.Equal(saved, Saved("Monde_1/level1-1"));
		host.Run("drag 561 561 481 561", "wait 3");
		Assert.Contains("button sprite UIButtonNumber5 ", host.Run("drag 79 79 159 79", "wait 3", "show"));
		// Reaching the end of the stage returns to the editor, whose LoadXML button shows again.
		string shown = host.Run("send SelectNumberPopUp/UIButtonNumber3", "wait 4", "show");
		Assert.DoesNotContain("GameContent(Clone)", shown);
		Assert.Contains("\"LoadXML\"", shown);
	}

	[Fact]
	public void APlayTestStartsWithThePlayersInitialHealthSoATrapOnlyHurts()
	{
		Load("Monde_1/level1-5");
		// From (240, 481) to (240, 561) is the swap of (2, 5) and (2, 6). That match moves the
		// avatar onto the trap at Tile_0_2.
		host.Run("click 377 12", "click 370 162", "wait 3", "drag 240 481 240 561", "wait 4");

		Assert.Equal("Tile_0_2", StageManager.Instance.GameBoard.avatarInGame.MyBoardPosition.name);
		Assert.Equal(PlayerDataController.Instance.MaxCharacterHealth - 20, PlayerDataController.Instance.CurrentCharacterHealth);
		Assert.Contains("\"BackToEditor\"", host.Run("show"));
	}

	[Fact]
	public void ABoardWithoutStartOrEndIsNotPlayed()
	{
		host.Run("click 377 12", "click 370 112", "click 527 12");
		Field(447, 130, "1");
		Field(547, 130, "2");
		// Paints both tiles of a 1 x 2 board with no start or end set, then tries to play it.
		host.Run("click 597 130", "wait 0.1", "touch 40 450", "touch 86 478", "click 377 12", "click 370 162", "wait 1");
		string shown = host.Run("show");

		Assert.Contains("Inconsistent Board or Grid.", shown);
		Assert.False(StageManager.Instance.IsPlaying);
		Assert.DoesNotContain("GameContent(Clone)", shown);
		// The button at (472, 262) dismisses the message.
		Assert.DoesNotContain("Inconsistent", host.Run("click 472 262", "wait 0.1", "show"));
	}
}

/// <summary>
/// The board view and the debug aids in stage 1-1 (see PlayTests).
/// </summary>
public class BoardViewAndDebugTests
{
	static Vector2 At(string shown, string path)
	{
		// Finds "path (x,y)" in the dump, allowing negative numbers. If the path is missing, the
		// groups are empty and float.Parse throws FormatException.
		Match m = Regex.Match(shown, Regex.Escape(path) + @" \((-?\d+),(-?\d+)\)");
		return new Vector2(float.Parse(m.Groups[1].Value), float.Parse(m.Groups[2].Value));
	}

	const string Start = "GameBoard/Tiles/TileLine_0/Tile_0_0/StartSprite", Avatar = "GameBoard/Tiles/Avatar(Clone)/NormalSprite";

	[Fact]
	public void DraggingMovesTheBoardUnderTheFingerAndTheSignHidesAndShowsTheGrid()
	{
		using (Host host = new Host().Start().Play())
		{
			Vector2 before = At(host.Run("show"), Start);
			Vector2 after = At(host.Run("drag 300 750 100 550", "wait 2", "show"), Start);

			// The board is dragged by (-200, -200), and the start sprite should move between 200
			// and 300 along each axis.
			Assert.InRange(before.x - after.x, 200, 300);
			Assert.InRange(before.y - after.y, 200, 300);
			// Dragging up over the sign hides the grid; dragging down shows it again with all 49
			// stones.
			string hidden = host.Run("drag 320 620 320 400", "wait 1", "show");
			Assert.Contains("label \"SHOW GRID\"", hidden);
			Assert.Contains("sprite grid_sign_up", hidden);
			Assert.True(((UIHud)Host.Screen("m_uiHud")).HideGameGridContent);
			string shown = host.Run("drag 320 620 320 800", "wait 1", "show");
			Assert.Contains("label \"HIDE GRID\"", shown);
			Assert.Equal(49, Host.Lines(shown, "GameGrid/Normal"));
		}
	}

	[Fact]
	public void AMatchEndsTheDragAndTheCameraFollowsTheAvatarAgain()
	{
		using (Host host = new Host().Start().Play())
		{
			Vector2 avatar = At(host.Run("show"), Avatar);
			host.Run("drag 300 750 100 550", "wait 1", "drag 561 561 481 561", "wait 4");

			Assert.Equal("Tile_0_4", StageManager.Instance.GameBoard.avatarInGame.MyBoardPosition.name);
			// After a match, the camera brings the avatar back to the screen point it held before
			// the board was dragged.
			Assert.Equal(avatar, At(host.Run("show"), Avatar));
		}
	}

	[Fact]
	public void DebugPanelKeysCheatsAndOverlaysWork()
	{
		// Set before Start so the development panel and overlays are built with the host.
		Scenes.Development = true;
		using (Host host = new Host().Start().Play())
		{
			string shown = host.Run("show");
			Assert.Contains("gui Box (x:0.00, y:10.00, width:100.00, height:20.00) \"version 1.2\"", shown);
			Assert.Contains(" fps\"", shown);
			Assert.Contains("gui Box (x:0.00, y:0.00, width:640.00, height:960.00) \"message\"", shown);

			host.Run("key Alpha3", "wait 3");
			Assert.Equal("Tile_0_3", StageManager.Instance.GameBoard.avatarInGame.MyBoardPosition.name);
			int coins = PlayerDataController.Instance.Coins;
			// Clicking through the panel adds 12 coins and moves the avatar one tile further, from
			// 3 to 4.
			host.Run("click 150 30", "wait 0.1", "click 50 140", "click 150 80", "wait 2");
			Assert.Equal(coins + 12, PlayerDataController.Instance.Coins);
			Assert.Equal("Tile_0_4", StageManager.Instance.GameBoard.avatarInGame.MyBoardPosition.name);

			float gauge = StageManager.Instance.GameGrid.GaugeValue;
			host.Run("key F5");
			// Each F5 press adds 35 to the gauge.
			Assert.Equal(gauge + 35, StageManager.Instance.GameGrid.GaugeValue);
			string rows = host.Run("show");
			host.Run("key B", "wait 2");
			// The B key changes at least one grid line in the dump.
			Assert.NotEqual(rows.Split('\n').Where(l => l.Contains("GameGrid")), host.Run("show").Split('\n').Where(l => l.Contains("GameGrid")));

			Assert.Matches(@"gui Label \(.*\) ""\[FacebookHandler\] Initialize""", shown);
			// The click at (50, 5) removes every label overlay from the dump.
			Assert.DoesNotContain("gui Label", host.Run("click 50 5", "wait 0.1", "show"));
		}
	}
}
