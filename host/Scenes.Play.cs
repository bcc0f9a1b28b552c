// The Game scene's play parts: the game camera carrying the grid, the board, the prefabs they clone (stones, tile, tile members, avatar), the HUD's play parts, the number pop-up and the closed boss stage nodes.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// A square grid of 7 x 7 stones, 560 pixels wide, at the bottom of the screen; the avatar is shown above it.
	/// </summary>
	const int GridCells = 7;
	const float GridWidth = 560f, GridY = -440f, StoneSpace = 2f, StoneSize = (GridWidth - (GridCells - 1) * StoneSpace) / GridCells;
	static readonly string[] StoneKinds = { "NormalOne", "NormalTwo", "NormalThree", "NormalFour", "NormalFive", "NormalSix", "Coin", "Bomb", "Bubble", "Wall", "BreakableWall", "Key", "Lock" };
	static readonly Type[] StoneTypes = { typeof(CoinStone), typeof(BombStone), typeof(BubbleStone), typeof(WallStone), typeof(BreakableWallStone), typeof(KeyStone), typeof(LockStone) };
	static readonly Type[] MemberTypes = { typeof(TileMember), typeof(BonusTile), typeof(CrossroadsTile), typeof(DeathTile), typeof(DoorTile), typeof(MysteryTile), typeof(PressureTileDoor), typeof(PressureTileTrap), typeof(ShortcutTile), typeof(TrapTile), typeof(TreasureTile), typeof(TileMember) };
	static GameGrid Grid;
	static GameObject GridContent;
	static AvatarBoard AvatarPrefab;
	static List<TileMember> TileMembers;

	/// <summary>
	/// The game camera (a tk2d camera, one unit a pixel) follows the avatar over the board and carries the grid,
	/// so the grid keeps its place on screen; it is shown only while a stage is played.
	/// </summary>
	static GameObject GameCameraAndBoard()
	{
		GameObject camera = Build.Obj("GameCamera", null, 0, 0, -10);
		WorldCamera = camera.AddComponent<Camera>();
		tk2dCamera camera2D = camera.AddComponent<tk2dCamera>();
		BoardCamera follow = camera.AddComponent<BoardCamera>();
		follow.m_camBehaviour = BoardCamera.CameraFollowBehaviour.XAndY;
		follow.m_normalOffset = new Vector2(0, 300);
		follow.velocity = 400;

		GridContent = Build.Obj("GridContent", camera.transform, 0, GridY, 10);
		Grid = Build.Add<GameGrid>("GameGrid", GridContent.transform);
		tk2dSpriteCollectionData stones = Sprites("StoneSprites", 100, 100, StoneKinds);
		ParticleSystem fx = Asset<ParticleSystem>("StoneFX");
		fx.startLifetime = 0.5f;
		Build.Set(Grid, "m_possibleStones", StoneKinds.Select((kind, i) => new GameGrid.PossibleType { Stone = StonePrefab(kind, i < 6 ? typeof(NormalStone) : StoneTypes[i - 6], i + 1, stones, fx), Chance = i < 6 ? 10 : 0 }));
		Build.Set(Grid, "m_numberOfPositions", new Vector2(GridCells, GridCells));
		Build.Set(Grid, "m_gridSize", new Vector2(GridWidth, GridWidth));
		Build.Set(Grid, "m_betweenObjectsSpace", (int)StoneSpace);
		Build.Set(Grid, "m_stonesDepth", -1);
		Build.Set(Grid, "m_camera2D", camera2D);
		NumberSelectorPanel panel = Build.Add<NumberSelectorPanel>("NumberSelectorPanel", GridContent.transform);
		Build.Set(panel, "m_owner", Grid).gameObject.SetActive(false);
		Build.Set(Grid, "m_numberSelectorPanel", panel);

		GameBoardNormal board = Build.Add<GameBoardNormal>("GameBoard");
		BoardPrefabs(board);
		Build.Set(board, "m_tilesTransformRoot", Build.Obj("Tiles", board.transform, 0, 0, 100).transform);
		Build.Set(board, "m_backgroundTransformRoot", Build.Obj("Background", board.transform, 0, 0, 110).transform);
		Build.Set(board, "m_foregroundTransformRoot", Build.Obj("Foreground", board.transform, 0, 0, 90).transform);
		Build.Set(board, "m_boardCamera", follow);
		board.GenericSceneSprite = Asset<tk2dSprite>("SceneSprite");

		StageManager stage = Build.Add<StageManager>("StageManager");
		Build.Set(stage, "m_gameGridObject", Grid.gameObject);
		Build.Set(stage, "m_gameBoardObject", board.gameObject);
		camera.SetActive(false);
		return camera;
	}

	/// <summary>
	/// The tile, tile member and avatar prefabs; their sprites come from the tile art that AssetManager
	/// also loads (Resources/ExternalAssets/TileAssets), so sprite ids agree when it swaps the collection.
	/// </summary>
	static void BoardPrefabs(GameBoard board)
	{
		const string art = "ExternalAssets/TileAssets/newTilesSprites";
		tk2dSpriteCollectionData tiles = tk2dSpriteCollectionData.CreateFromTexturePacker(tk2dSpriteCollectionSize.ForTk2dCamera(), Resources.Load(art, typeof(TextAsset)).ToString(), (Texture)Resources.Load(art, typeof(Texture2D)));
		Engine.MakeAsset(tiles.gameObject);
		board.tile = Build.Add<Tile>("Tile");
		board.tile.m_startSprite = Sprite(board.tile.transform, "StartSprite", tiles, "start_2");
		board.tile.m_endSprite = Sprite(board.tile.transform, "EndSprite", tiles, "end");
		board.tile.m_startSprite.gameObject.SetActive(false);
		board.tile.m_endSprite.gameObject.SetActive(false);
		Engine.MakeAsset(board.tile.gameObject);
		TileMembers = MemberTypes.Select((type, i) =>
		{
			TileMember member = (TileMember)Build.Obj(i < 11 ? tiles.spriteDefinitions[i].name : "tileEmpty").AddComponent(type);
			member.sprite = member.gameObject.AddComponent<tk2dSprite>();
			member.sprite.SetSprite(tiles, tiles.GetSpriteIdByName(member.name));
			Engine.MakeAsset(member.gameObject);
			return member;
		}).ToList();
		Build.Set(board, "m_tilesMember", TileMembers.Take(11));

		tk2dSpriteCollectionData jow = Sprites("JowSprites", 80, 120, "jow", "jow_shield");
		AvatarBoard avatar = board.avatarPrefab = AvatarPrefab = Build.Add<AvatarBoard>("Avatar");
		avatar.walkVelocity = 300;
		Build.Set(avatar, "normalSprite", Sprite(avatar.transform, "NormalSprite", jow, "jow"));
		Build.Set(avatar, "shieldSprite", Sprite(avatar.transform, "ShieldSprite", jow, "jow_shield"));
		Build.Set(avatar, "slowEffectObject", Build.Obj("SlowEffect", avatar.transform));
		foreach (string fx in new[] { "disparitionFX", "appparitionFX" })
		{
			Animator animator = Build.Add<Animator>(fx, avatar.transform);
			Sprite(animator.transform, "JowSprite", jow, "jow");
			Build.Set(avatar, fx, animator);
			animator.gameObject.SetActive(false);
		}
		Engine.MakeAsset(avatar.gameObject);
	}

	/// <summary>
	/// A stone prefab: its kind as ObjectType (and dice number), a collider sized by the grid, the stone
	/// animations, and the sprite centred on the stone (the stone's own pivot is its bottom middle).
	/// </summary>
	static GameObject StonePrefab(string kind, Type type, int dice, tk2dSpriteCollectionData sprites, ParticleSystem fx)
	{
		GameStone stone = (GameStone)Build.Obj(kind).AddComponent(type);
		stone.ObjectType = kind;
		if (stone is NormalStone) ((NormalStone)stone).DiceNumber = dice;
		stone.gameObject.AddComponent<BoxCollider>();
		GeneralAnimations animations = stone.gameObject.AddComponent<GeneralAnimations>();
		animations.mySprite = Sprite(stone.transform, "Sprite", sprites, kind, 0, StoneSize / 2).gameObject;
		animations.mySprite.AddComponent<MeshRenderer>();
		animations.disappear_Shine = animations.bomb = animations.smoke = fx;
		animations.shakeAmmount = new Vector3(3, 0, 0);
		animations.shakeDinamicFrequency = 0.05f;
		animations.shakeBetweenTimer = 0.5f;
		animations.shakeDelayFrequency = 1.5f;
		Engine.MakeAsset(stone.gameObject);
		return stone.gameObject;
	}

	/// <summary>
	/// A sprite collection of blank art whose definitions carry the names the code asks for.
	/// </summary>
	static tk2dSpriteCollectionData Sprites(string name, float width, float height, params string[] names)
	{
		tk2dSpriteCollectionData collection = Asset<tk2dSpriteCollectionData>(name);
		Vector3[] bounds = { Vector3.zero, new Vector3(width, height, 0) };
		collection.spriteDefinitions = names.Select(n => new tk2dSpriteDefinition { name = n, boundsData = bounds, untrimmedBoundsData = bounds }).ToArray();
		return collection;
	}

	static tk2dSprite Sprite(Transform parent, string name, tk2dSpriteCollectionData collection, string sprite, float x = 0, float y = 0)
	{
		tk2dSprite s = Build.Add<tk2dSprite>(name, parent, x, y);
		s.SetSprite(collection, collection.GetSpriteIdByName(sprite));
		return s;
	}

	/// <summary>
	/// AssetManager's tile prefabs (in the order of its prefabTile fields) and the character prefab.
	/// </summary>
	static AssetManager TilePrefabs(AssetManager assets)
	{
		FieldInfo[] fields = typeof(AssetManager).GetFields().Where(f => f.Name.StartsWith("prefabTile")).ToArray();
		for (int i = 0; i < fields.Length; i++) fields[i].SetValue(assets, TileMembers[i].gameObject);
		assets.CharacterPrefabs = new List<AssetManager.GameObjectDictionaryElement> { new AssetManager.GameObjectDictionaryElement("Jow", AvatarPrefab.gameObject) };
		return assets;
	}

	/// <summary>
	/// One boss stage node a world, closed; the node's avatar is what a restart puts back.
	/// </summary>
	static BossController BossStages(BossController boss)
	{
		boss.bossStageNodes = Enumerable.Range(1, WorldCount).Select(w =>
		{
			GameObject node = Build.Obj("BossStage" + w, boss.transform);
			node.AddComponent<BossAvatarMove>().avatarBoard = Build.Add<AvatarBoard>("Avatar", node.transform);
			node.SetActive(false);
			return node;
		}).ToList();
		return boss;
	}

	/// <summary>
	/// The HUD's play parts: the grid it hides and shows (with the frame that keeps touches on the grid from
	/// dragging the board), the hide-grid sign, the gauge the grid fills, lives, health and labels.
	/// </summary>
	static UIHud Hud(UIHud hud)
	{
		Transform t = hud.transform;
		Build.Set(hud, "m_gameGridContent", GridContent);
		Build.Set(hud, "m_targetPosition", Build.Obj("GridHiddenPosition", null, 0, GridY - GridWidth, 10).transform);
		Build.Set(hud, "m_tweenDuration", 0.3f);
		Build.Add<BoxCollider>("GridFrame", t, 0, GridY + GridWidth / 2, 50).size = new Vector3(GridWidth, GridWidth, 1);
		Build.Set(hud, "m_hideGridSprite", Sprite(t, "HideGridSign", Sprites("HudSprites", 64, 32, "grid_sign_down", "grid_sign_up"), "grid_sign_down", 0, 140));
		Build.Set(hud, "m_hideShowGridLabel", Build.Add<UILabel>("HideShowGridLabel", t, 0, 140, -1));
		Build.Set(hud, "m_uiLives", Build.Add<UILives>("Lives", t, -240, 440));
		Build.Set(hud, "m_lifeBarSizer", Build.Add<UILifeBarSizer>("LifeBar", t, 240, 440));
		Build.Set(hud, "m_timerLabel", Build.Add<UILabel>("TimerLabel", t, -240, 380));
		Build.Set(hud, "m_powerUpCounterLabel", Build.Add<UILabel>("PowerUpCounter", t, 240, 380));
		FXCoins coins = Build.Add<FXCoins>("FXCoins", t, 0, 380);
		Build.Set(coins, "m_coinsLabel", Build.Add<UILabel>("CoinsLabel", t, 0, 380, -1));
		Build.Set(coins, "m_coinsToAddTime", 0.05f);
		FXSequence.FX shine = new FXSequence.FX { m_fx = Asset<UISprite>("CoinShine").gameObject, m_fxDuration = 0.3f };
		shine.m_fx.GetComponent<UISprite>().spriteName = "fx_coins";
		Build.Set(coins, "m_fx", new[] { shine, new FXSequence.FX { m_fx = shine.m_fx, m_fxDuration = 0.3f } });
		Build.Set(hud, "m_fxCoin", coins);
		FilledBar gauge = Build.Add<FilledBar>("Gauge", t, 0, 440);
		Build.Set(gauge, "progressBar", Build.Add<tk2dUIProgressBar>("Bar", gauge.transform));
		Build.Set(Grid, "m_filledBar", gauge);
		Build.Set(Grid, "m_progressBar", Build.Get(gauge, "progressBar"));
		return hud;
	}

	/// <summary>
	/// The number pop-up: buttons 1 to 6 ("UIButtonNumber" and the number, as SelectNumber reads it) and
	/// the disabled twin shown for each number not offered.
	/// </summary>
	static UISelectNumberPopUp NumberPopUp(UISelectNumberPopUp popUp)
	{
		Type numberButton = typeof(UISelectNumberPopUp).GetNestedType("NumberButton", BindingFlags.NonPublic);
		List<object> buttons = new List<object>();
		List<GameObject> disabled = new List<GameObject>();
		for (int n = 1; n <= 6; n++)
		{
			float x = 200 * ((n - 1) % 3 - 1), y = n <= 3 ? 60 : -60;
			GameObject button = Button(popUp.transform, "UIButtonNumber" + n, popUp.gameObject, "SelectNumber", x, y);
			UILabel label = Build.Add<UILabel>("Label", button.transform, 0, 0, -1);
			label.text = n.ToString();
			buttons.Add(Activator.CreateInstance(numberButton, button, button.GetComponent<UISprite>(), label));
			UISprite off = Build.Add<UISprite>("UIButtonNumberOff" + n, popUp.transform, x, y, -1);
			off.spriteName = "number_off";
			disabled.Add(off.gameObject);
		}
		Build.Set(popUp, "m_buttons", buttons);
		Build.Set(popUp, "m_disableButtons", disabled);
		return popUp;
	}
}
