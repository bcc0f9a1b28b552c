// The Game scene's play parts: the game camera carrying the grid, the board, the prefabs they clone (stones, tile, tile members with their parts, avatar, follower), the HUD's play parts and animations (ClipEvents plays their clips' events) and the number pop-up.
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
	static tk2dSpriteCollectionData Icons;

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
		TileMembers = MemberTypes.Select((type, i) => Member(null, type, tiles, i < 11 ? tiles.spriteDefinitions[i].name : "tileEmpty")).ToList();
		MemberParts(Sprites("TileIcons", 120, 80, "bonus_double", "bonus_gift", "crossroads", "door", "door_smoke", "mystery", "switch_button", "shortcut", "trap_snare", "trap_damage", "trap_slow", "treasure", "tile_broken", "follower"));
		TileMembers.ForEach(member => Engine.MakeAsset(member.gameObject));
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
	/// A tile member with its sprite from the tile art; with no parent it is a prefab.
	/// </summary>
	static TileMember Member(Transform tile, System.Type type, tk2dSpriteCollectionData tiles, string sprite)
	{
		TileMember member = (TileMember)Build.Obj(sprite, tile).AddComponent(type);
		member.sprite = member.gameObject.AddComponent<tk2dSprite>();
		member.sprite.SetSprite(tiles, tiles.GetSpriteIdByName(sprite));
		return member;
	}

	/// <summary>
	/// What each tile member's code reaches for: the icon nodes it shows or hides (each an object with its icon
	/// as first child), the door's sprite, animator and smoke, the crossroads arrows for each pair of ways on,
	/// the prefabs a mystery or pressure trap spawns, and the switch button.
	/// </summary>
	static void MemberParts(tk2dSpriteCollectionData icons)
	{
		Icons = icons;
		Func<int, string, string, GameObject> node = (i, name, sprite) =>
		{
			GameObject n = Build.Obj(name, TileMembers[i].transform);
			Sprite(n.transform, "Icon", icons, sprite, 0, 0);
			return n;
		};
		BonusTile bonus = (BonusTile)TileMembers[1];
		bonus.doubleSpriteNode = node(1, "Double", "bonus_double");
		bonus.giftSpriteNode = node(1, "Gift", "bonus_gift");
		CrossroadsTile.Direction[] ways = (CrossroadsTile.Direction[])Enum.GetValues(typeof(CrossroadsTile.Direction));
		((CrossroadsTile)TileMembers[2]).sprites = ways.SelectMany(odd => ways.Where(even => even != odd).Select(even => new CrossroadsTile.Sprite { gameObject = node(2, odd + "_" + even, "crossroads"), oddDirection = odd, evenDirection = even })).ToList();
		DoorTile door = (DoorTile)TileMembers[4];
		door.doorSprite = Sprite(door.transform, "Door", icons, "door");
		door.doorSprite.gameObject.AddComponent<tk2dSpriteAnimator>();
		door.animator = door.gameObject.AddComponent<Animator>();
		door.smokes = new[] { node(4, "Smoke", "door_smoke") };
		door.smokes[0].AddComponent<tk2dSpriteAnimator>();
		door.smokes[0].SetActive(false);
		door.spriteFromColor = Color.white;
		door.spriteToColor = Color.yellow;
		MysteryTile mystery = (MysteryTile)TileMembers[5];
		mystery.MysteryIcon = node(5, "Mystery", "mystery").transform;
		mystery.bonusTile = bonus;
		mystery.trapTile = (TrapTile)TileMembers[9];
		((PressureTile)TileMembers[6]).frontButton = node(6, "FrontButton", "switch_button");
		((PressureTile)TileMembers[7]).frontButton = node(7, "FrontButton", "switch_button");
		((PressureTileTrap)TileMembers[7]).trap = mystery.trapTile;
		node(8, "Shortcut", "shortcut");
		mystery.trapTile.Block = node(9, "Block", "trap_snare");
		mystery.trapTile.Damage = node(9, "Damage", "trap_damage");
		mystery.trapTile.Slow = node(9, "Slow", "trap_slow");
		node(10, "Treasure", "treasure");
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
		if (stone is CoinStone) ((CoinStone)stone).CoinBonus = 1;
		stone.gameObject.AddComponent<BoxCollider>();
		GeneralAnimations animations = stone.gameObject.AddComponent<GeneralAnimations>();
		animations.mySprite = Sprite(stone.transform, "Sprite", sprites, kind, 0, StoneSize / 2).gameObject;
		animations.mySprite.AddComponent<MeshRenderer>();
		animations.disappear_Shine = animations.bomb = animations.smoke = fx;
		animations.shakeAmmount = new Vector3(3, 0, 0);
		animations.shakeDinamicFrequency = 0.05f;
		animations.shakeBetweenTimer = 0.5f;
		animations.shakeDelayFrequency = 1.5f;
		animations.twinkleRate = 0.3f;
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
		FollowerBoard follower = Build.Add<FollowerBoard>("Follower");
		Sprite(follower.transform, "Sprite", Icons, "follower");
		Engine.MakeAsset(follower.gameObject);
		assets.FollowerPrefabs = new List<AssetManager.GameObjectDictionaryElement> { new AssetManager.GameObjectDictionaryElement("Follower", follower.gameObject) };
		tk2dSprite broken = Sprite(null, "BrokenTile", Icons, "tile_broken");
		Engine.MakeAsset(broken.gameObject);
		assets.prefabBrokenTileAnimation = broken.gameObject;
		return assets;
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
		HudAnimations(hud);
		return hud;
	}

	/// <summary>
	/// The HUD's animations, each with its clip's events (ClipEvents): the moves counter's transition that
	/// writes the count, the trap splashes that give play back at their end, the snare vines, and the bonus
	/// and mystery splashes that show the result's badge and then finish.
	/// </summary>
	static void HudAnimations(UIHud hud)
	{
		Transform t = hud.transform;
		GameObject timer = Build.Obj("TimerAnimator", t, -240, 380);
		Build.Set(hud, "m_timerAnimator", timer.AddComponent<Animator>());
		Build.Set(hud, "m_timerLabelAnimator", timer.AddComponent<TimerLabelAnimator>());
		ClipEvents.Add(timer, "TimerMovesTranstion", 0.25f, "UpdateTimerValue", 0.5f, "EndTimerMovesTransition");
		foreach (string trap in new[] { "Damage", "Slow" })
		{
			UISprite splash = Build.Add<UISprite>("Trap" + trap, t, 0, 0, -2);
			splash.spriteName = "trap_" + trap.ToLower() + "_splash";
			splash.gameObject.AddComponent<Animator>();
			Build.Set(splash.gameObject.AddComponent<AnimatorEventReceiver>(), "method", "FinishTrap" + trap + "Animation");
			ClipEvents.Add(splash.gameObject, null, 1f, "SendMessageUpwardsToThisGameObject", 1f, "DisableGameObject");
			Build.Set(hud, "m_trap" + trap + "Object", splash.gameObject);
			splash.gameObject.SetActive(false);
		}
		TrapSnareAnimator snare = Build.Add<TrapSnareAnimator>("TrapSnare", t, 0, 0, -2);
		Build.Set(snare, "animator", snare.gameObject.AddComponent<Animator>());
		tk2dSpriteCollectionData vines = Sprites("VinesSprites", 640, 960, "Start", "Remove1", "Remove2", "Remove3");
		tk2dSpriteAnimation clips = Asset<tk2dSpriteAnimation>("VinesAnimation");
		clips.clips = vines.spriteDefinitions.Select((d, i) => new tk2dSpriteAnimationClip { name = d.name, wrapMode = tk2dSpriteAnimationClip.WrapMode.Once, frames = new[] { new tk2dSpriteAnimationFrame { spriteCollection = vines, spriteId = i } } }).ToArray();
		tk2dSprite vine = Sprite(snare.transform, "Vines", vines, "Start");
		tk2dSpriteAnimator vineAnimator = vine.gameObject.AddComponent<tk2dSpriteAnimator>();
		vineAnimator.Library = clips;
		Build.Set(snare, "spriteAnimator", vineAnimator);
		Build.Set(hud, "m_trapSnareObject", snare);
		BonusAnimator bonus = Build.Add<BonusAnimator>("BonusAnimator", t, 0, 0, -3);
		Splash(bonus, "bonus", "x2ComboObject", "lifePlusObject", "shieldObject");
		ClipEvents.Add(bonus.gameObject, null, 0.5f, "InstantiateBonusTypeObject", 1.5f, "Finish");
		Build.Set(hud, "m_bonusAnimator", bonus);
		bonus.gameObject.SetActive(false);
		RouletteAnimator roulette = Build.Add<RouletteAnimator>("Roulette", t, 0, 0, -3);
		Splash(roulette, "roulette", "x2ComboObject", "lifePlusObject", "shieldObject", "trapDamageObject", "trapSlowObject", "trapSnareObject", "reverseObject", "doubleDiceRollObject");
		ClipEvents.Add(roulette.gameObject, null, 1f, "InstantiateBonusTypeObject", 2f, "Finish");
		Build.Set(hud, "m_rouletteAnimator", roulette);
		roulette.gameObject.SetActive(false);
	}

	/// <summary>
	/// A splash prefab with its "Badge" child, and a badge prefab for each result field ("x2ComboObject" shows
	/// as sprite "bonus_x2Combo").
	/// </summary>
	static void Splash(MonoBehaviour animator, string kind, params string[] results)
	{
		UISprite splash = Build.Add<UISprite>(kind + "Splash");
		splash.spriteName = kind + "_splash";
		Build.Obj("Badge", splash.transform, 0, 0, -1);
		Engine.MakeAsset(splash.gameObject);
		Build.Set(animator, "splashObject", splash.gameObject);
		foreach (string result in results)
		{
			UISprite badge = Asset<UISprite>(result);
			badge.spriteName = kind + "_" + result.Replace("Object", "");
			Build.Set(animator, result, badge.gameObject);
		}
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

/// <summary>
/// Stands in for an animation clip's events: when the object is shown, or its Animator enters the state,
/// each message is sent to the object at its time into the clip, as Unity's animation events are.
/// </summary>
public class ClipEvents : MonoBehaviour
{
	public string state;
	public float[] times;
	public string[] messages;
	float elapsed;
	int next;
	bool playing;

	public static void Add(GameObject target, string state, params object[] events)
	{
		ClipEvents clip = target.AddComponent<ClipEvents>();
		clip.state = state;
		clip.times = events.Where((e, i) => i % 2 == 0).Select(System.Convert.ToSingle).ToArray();
		clip.messages = events.Where((e, i) => i % 2 == 1).Cast<string>().ToArray();
	}

	void OnEnable()
	{
		playing = false;
	}

	void Update()
	{
		bool now = state == null || GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName(state);
		if (now && !playing)
		{
			elapsed = 0;
			next = 0;
		}
		playing = now;
		if (!now) return;
		elapsed += Time.deltaTime;
		while (next < messages.Length && elapsed >= times[next] && gameObject.activeInHierarchy) SendMessage(messages[next++]);
	}
}
