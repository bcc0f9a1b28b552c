// The level editor's scene ("LevelEditor") built in code as its scene file would hold it: the stage editor with its board and grid editors, the editor camera, the IMGUI editor panel, and the game content it play-tests.
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static readonly string[] EditorStones = { "NormalOne", "NormalTwo", "NormalThree", "NormalFour", "NormalFive", "NormalSix", "Bomb", "Bubble", "Coin", "Key", "BreakableWall", "Lock", "Wall" };

	/// <summary>
	/// The game's camera, grid (with its gauge, which the HUD holds in the game) and board make the prefab the
	/// editor clones to play-test; the game's managers serve the play-test (a closed tutorial screen stands in
	/// for the tutorial pages a new save counts); the editor camera, at half zoom, shows the board and grid
	/// editors left of the editor panel.
	/// </summary>
	static void LevelEditor()
	{
		GameObject content = Build.Obj("GameContent");
		GameObject gameCamera = GameCameraAndBoard();
		StageManager stage = Object.FindObjectOfType<StageManager>();
		GameBoard board = ((GameObject)Build.Get(stage, "m_gameBoardObject")).GetComponent<GameBoard>();
		gameCamera.transform.parent = board.transform.parent = content.transform;
		gameCamera.SetActive(true);
		FilledBar gauge = Build.Add<FilledBar>("Gauge", GridContent.transform, 0, GridWidth + 40);
		tk2dUIProgressBar bar = Build.Add<tk2dUIProgressBar>("Bar", gauge.transform);
		Build.Set(Build.Set(Grid, "m_filledBar", Build.Set(gauge, "progressBar", bar)), "m_progressBar", bar);
		Engine.MakeAsset(content);
		Managers(gameCamera);

		GameObject camera = Build.Obj("EditorCamera", null, 560, 60, -10);
		WorldCamera = camera.AddComponent<Camera>();
		Build.Set(camera.AddComponent<tk2dCamera>(), "zoomFactor", 0.5f);
		Build.Set(Build.Add<CameraManager2D>("CameraManager2D"), "m_mainCamera2D", camera.GetComponent<tk2dCamera>());

		StageEditorManager editor = Build.Add<StageEditorManager>("StageEditorManager");
		Build.Set(editor, "m_gameContent", content);
		Build.Set(editor, "m_cameraEditor", camera.AddComponent<CameraEditor>());
		Build.Set(editor, "m_gameBoardEditor", BoardEditor(board));
		Build.Set(editor, "m_gameGridEditor", GridEditor());

		UIEditorManager panel = Build.Add<UIEditorManager>("UIEditorManager");
		foreach (System.Type tab in new[] { typeof(UIFile), typeof(UIGameMode), typeof(UIBoardEditor), typeof(UIGridEditor), typeof(GenericDraw) }) panel.gameObject.AddComponent(tab);
		Build.Set(panel, "m_gameStoneDataUIContentReference", EditorStones.Select(n => new GUIContent(n)));
		InGameLevelEditor();
		BoardView(gameCamera);
		Build.Set(Object.FindObjectOfType<TutorialManager>(), "uiTutorial", PopUp<UITutorial>(Managers_root.transform, "Tutorial"));
		Build.Fill(Managers_root, false);
	}

	/// <summary>
	/// The board editor: a tile editor prefab (a diamond-shaped collider over the tile art) laid out as the
	/// game lays tiles, a scenery sprite prefab, and the tile, background and foreground roots.
	/// </summary>
	static GameBoardEditor BoardEditor(GameBoard board)
	{
		GameBoardEditor editor = Build.Add<GameBoardEditor>("GameBoardEditor");
		tk2dSprite tile = Build.Add<tk2dSprite>("TileEditor");
		tile.SetSprite(board.tile.m_startSprite.Collection, board.tile.m_startSprite.Collection.GetSpriteIdByName("tileEmpty"));
		tile.gameObject.AddComponent<MeshRenderer>();
		tile.gameObject.AddComponent<MeshCollider>().sharedMesh = new Mesh();
		Build.Set(editor, "m_tileEditor", tile.gameObject.AddComponent<TileEditor>());
		Engine.MakeAsset(tile.gameObject);
		GameObject sprite = Build.Obj("SpriteElementEditor");
		sprite.AddComponent<tk2dSprite>();
		sprite.AddComponent<BoxCollider>();
		Build.Set(editor, "m_genericSpriteElementEditor", sprite.AddComponent<SpriteElementEditor>());
		Engine.MakeAsset(sprite);
		Build.Set(editor, "m_tilesMember", TileMembers.Take(11));
		Build.Set(editor, "m_tileSize", new Vector2(184, 112));
		Build.Set(editor, "m_tilesTransformRoot", Build.Obj("Tiles", editor.transform, 0, 0, 100).transform);
		Build.Set(editor, "m_backgroundTransformRoot", Build.Obj("Background", editor.transform, 0, 0, 110).transform);
		Build.Set(editor, "m_foregroundTransformRoot", Build.Obj("Foreground", editor.transform, 0, 0, 90).transform);
		return editor;
	}

	/// <summary>
	/// The grid editor and its stone editor prefab: a cell taking the touch, with the stone's picture on a child.
	/// </summary>
	static GameGridEditor GridEditor()
	{
		GameGridEditor editor = Build.Add<GameGridEditor>("GameGridEditor", null, 560, 0, 0);
		tk2dSprite cell = Build.Add<tk2dSprite>("GameStoneEditor");
		cell.SetSprite(Sprites("CellSprites", 100, 100, "cell"), 0);
		cell.gameObject.AddComponent<BoxCollider>();
		cell.gameObject.AddComponent<GameStoneEditor>();
		tk2dSprite stones = Grid.PossibleStones[0].Stone.GetComponentInChildren<tk2dSprite>();
		Sprite(cell.transform, "Stone", stones.Collection, "NormalOne");
		Engine.MakeAsset(cell.gameObject);
		editor.GameStoneEditorPrefab = cell.gameObject;
		return editor;
	}

	/// <summary>
	/// The play-test's NGUI overlay: feedback, moves or earthquake time, coins and health, and the boss HUD.
	/// </summary>
	static void InGameLevelEditor()
	{
		UIRoot();
		UIInGameLevelEditor hud = Build.Add<UIInGameLevelEditor>("InGameLevelEditor", UI_root.transform);
		hud.feedbackLabel = Build.Add<UILabel>("FeedbackLabel", hud.transform, 0, 300);
		hud.timedLabel = Build.Add<UILabel>("TimedLabel", hud.transform, -240, 380);
		hud.coinsLabel = Build.Add<UILabel>("CoinsLabel", hud.transform, 0, 380);
		hud.healthLabel = Build.Add<UILabel>("HealthLabel", hud.transform, 240, 440);
		hud.healthSprite = Build.Add<UISprite>("HealthSprite", hud.transform, 240, 440, 1);
		hud.uiSelectNumberPopUp = NumberPopUp(PopUp<UISelectNumberPopUp>(hud.transform, "SelectNumberPopUp"));
		BossHud(hud);
		Boss.bossHud.SetActive(false);
		Build.Fill(UI_root);
	}
}
