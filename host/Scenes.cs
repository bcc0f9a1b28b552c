// The game's scenes built in code as the scene files would hold them: "Boot" (font selection), "Game" (managers, cameras, board, grid, UI).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	public const string Editor = "LevelEditor";

	/// <summary>
	/// A development build (`--debug`): the Game scene gets the debug panel, overlays and cheats.
	/// </summary>
	public static bool Development;

	/// <summary>
	/// The NGUI camera, whose widgets take touches, and the camera of the board and grid.
	/// </summary>
	public static Camera UICamera;
	public static Camera WorldCamera;

	/// <summary>
	/// The camera that shows the object: the NGUI camera for the UI, else the world camera.
	/// </summary>
	public static Camera CameraFor(GameObject g)
	{
		return g.transform.root.gameObject == UI_root ? UICamera : CameraManager2D.Instance != null ? CameraManager2D.Instance.MainCamera2D.camera : WorldCamera;
	}

	public static void Register()
	{
		Engine.RegisterScene("Boot", Boot);
		Engine.RegisterScene("Game", Game);
		Engine.RegisterScene(Editor, LevelEditor);
	}

	static void Boot()
	{
		UICamera = WorldCamera = null;
		FontSelector selector = Build.Add<FontSelector>("FontSelector");
		selector.referenceFont = Asset<UIFont>("ReferenceFont");
		selector.standardFont = Asset<UIFont>("StandardFont");
	}

	static void Game()
	{
		GameObject gameCamera = GameCameraAndBoard();
		Managers(gameCamera);
		UI();
		BoardView(gameCamera);
		HideGridSwipe();
		if (Development)
		{
			DebugAids();
		}
		Build.Fill(Managers_root, false);
		Build.Fill(UI_root);
	}

	/// <summary>
	/// A prefab or other asset: built outside the scene, so it gets no life cycle until cloned.
	/// </summary>
	static T Asset<T>(string name) where T : Component
	{
		T asset = Build.Add<T>(name);
		Engine.MakeAsset(asset.gameObject);
		return asset;
	}

	static GameObject Managers_root, UI_root;

	static void Managers(GameObject gameCamera)
	{
		Transform root = (Managers_root = Build.Obj("Managers")).transform;
		Build.Add<PlayerDataController>("PlayerDataController", root);
		TilePrefabs(Build.Add<AssetManager>("AssetManager", root));
		WorldData(Build.Add<WorldContainer>("WorldContainer", root));
		Build.Add<MissionController>("MissionController", root);
		Rewards(Build.Add<PontuationManager>("PontuationManager", root));
		Build.Add<TutorialManager>("TutorialManager", root);
		Build.Add<CharacterSheet>("CharacterSheet", root);
		Build.Set(Build.Add<NewFlowController>("NewFlowController", root), "m_gameCamera", gameCamera);

		SoundFXManager fx = Build.Add<SoundFXManager>("SoundFXManager", root);
		fx.audioListeners = new[] { fx.gameObject.AddComponent<AudioListener>() };
		fx.audioSources = new List<AudioSource> { fx.gameObject.AddComponent<AudioSource>(), fx.gameObject.AddComponent<AudioSource>() };
		fx.loopedAudioSources = new List<AudioSource> { fx.gameObject.AddComponent<AudioSource>() };
		fx.loopedAudioSources[0].loop = true;
		fx.unityProjectAudioClips = new List<SoundFXManager.AudioInformation>();
		foreach (string clip in new[] { "BoardBonus", "BoardMistery", "BoardShortcut", "BoardSwitch", "BoardTrap", "BossAttack", "BossDamage", "BossDeath", "BossPlayerDamage", "DoorClosing", "FillGaugeBar", "LevelUp", "Loose", "Match3Bomb", "Match3Bubbles", "Match3Coins", "Match3Numbers", "PressureTimer", "PurchaseFail", "PurchaseSuccesfull", "UnlockDoor", "Win" })
		{
			fx.unityProjectAudioClips.Add(new SoundFXManager.AudioInformation { name = clip, audioClip = new AudioClip(clip, 1f) });
		}
		SoundMusicManager music = Build.Add<SoundMusicManager>("SoundMusicManager", root);
		music.audioSource = music.gameObject.AddComponent<AudioSource>();
		music.unityProjectAudioClips = new List<SoundMusicManager.AudioInformation> { new SoundMusicManager.AudioInformation { name = "Theme", audioClip = new AudioClip("Theme", 120f) }, new SoundMusicManager.AudioInformation { name = "BossTheme", audioClip = new AudioClip("BossTheme", 120f) } };
		Build.Add<SoundEventConnector>("SoundEventConnector", root);

		Build.Add<FacebookHandler>("FacebookHandler", root);
		Build.Add<ParseWrapper>("ParseWrapper", root);
		ShopItems(Build.Add<Inventory>("Inventory", root));
		GameObject billing = Build.Obj("InAppPurchase", root);
		billing.AddComponent<InAppPurchase>();
		billing.AddComponent<IlsGoogleIAB>();
		GameObject analytics = Build.Obj("GameAnalytics", root);
		analytics.AddComponent<GameAnalytics>();
		Build.Set(analytics.AddComponent<GoogleAnalyticsPlugin>(), "googleAnalytics", analytics.AddComponent<GoogleAnalyticsV3>());
		Build.Add<GooglePlaySocialPlatform>("GooglePlaySocialPlatform", root);
		Achievements(Build.Add<AchievementManager>("AchievementManager", root));
		BossStages(Build.Add<BossController>("BossController", root));
	}

	/// <summary>
	/// Dragging the board camera: a plane behind the UI takes the drag (BoardCameraHelper); the camera, whose
	/// units are pixels, moves against the finger by NGUI's drag delta and coasts for 0.3 s after release.
	/// </summary>
	static void BoardView(GameObject gameCamera)
	{
		DragObject drag = Build.Add<DragObject>("DragBoard", UI_root.transform, 0, 0, 100);
		drag.gameObject.AddComponent<BoxCollider>();
		drag.gameObject.AddComponent<OneEuroFilterBehaviour>();
		Build.Set(drag, "objectToDrag", gameCamera.transform);
		Build.Set(drag, "nguiCamera", UICamera);
		Build.Set(Build.Set(Build.Set(drag, "slowingTime", 0.3f), "useDelta", true), "invert", true);
		BoardCameraHelper helper = Build.Add<BoardCameraHelper>("BoardCameraHelper", Managers_root.transform);
		Build.Set(helper, "dragObjectCamera", UICamera);
		Build.Set(helper, "boardCamera", gameCamera.GetComponent<BoardCamera>());
		Build.Set(helper, "dragObject", drag);
	}

	/// <summary>
	/// Swiping the hide-grid sign down hides the grid, swiping it up shows the grid again (HideGridButton).
	/// </summary>
	static void HideGridSwipe()
	{
		UIHud hud = (UIHud)Build.Get(UI_root.GetComponentInChildren<UIMenuManager>(), "m_uiHud");
		HideGridButton swipe = Build.Add<HideGridButton>("HideGridButton", hud.transform, 0, 140, -2);
		swipe.gameObject.AddComponent<BoxCollider>().size = new Vector3(200, 80, 1);
		Build.Set(Build.Set(swipe, "cam", UICamera), "uiHud", hud);
	}

	/// <summary>
	/// The debug aids of a development build: version, frame rate and cheats panel, keys 1-6 walking the
	/// avatar (BossMoveDebugONGUI), the debug lines (IlsDebug) and the latest debug message (DebugBox).
	/// </summary>
	static void DebugAids()
	{
		GameObject debug = Build.Obj("Debug");
		debug.AddComponent<BossMoveDebugONGUI>().m_showOnGUI = true;
		debug.AddComponent<IlsDebug>();
		debug.AddComponent<DebugBox>();
	}
}
