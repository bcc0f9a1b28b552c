// The game's scenes built in code as the scene files would hold them: "Boot" (font selection), "Game" (managers, cameras, board, grid, UI).
using System.Collections.Generic;
using UnityEngine;

public static partial class Scenes
{
	public const string Editor = "LevelEditor";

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
		return g.transform.root.gameObject == UI_root ? UICamera : WorldCamera;
	}

	public static void Register()
	{
		Engine.RegisterScene("Boot", Boot);
		Engine.RegisterScene("Game", Game);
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
		fx.unityProjectAudioClips = new List<SoundFXManager.AudioInformation>();
		foreach (string clip in new[] { "BoardBonus", "BoardMistery", "BoardShortcut", "BoardSwitch", "BoardTrap", "BossAttack", "BossDamage", "BossDeath", "BossPlayerDamage", "DoorClosing", "FillGaugeBar", "LevelUp", "Loose", "Match3Bubbles", "PressureTimer", "PurchaseFail", "PurchaseSuccesfull", "UnlockDoor", "Win" })
		{
			fx.unityProjectAudioClips.Add(new SoundFXManager.AudioInformation { name = clip, audioClip = new AudioClip(clip, 1f) });
		}
		SoundMusicManager music = Build.Add<SoundMusicManager>("SoundMusicManager", root);
		music.audioSource = music.gameObject.AddComponent<AudioSource>();
		music.unityProjectAudioClips = new List<SoundMusicManager.AudioInformation> { new SoundMusicManager.AudioInformation { name = "Theme", audioClip = new AudioClip("Theme", 120f) } };

		Build.Add<FacebookHandler>("FacebookHandler", root);
		Build.Add<ParseWrapper>("ParseWrapper", root);
		Build.Add<Inventory>("Inventory", root);
		GameObject billing = Build.Obj("InAppPurchase", root);
		billing.AddComponent<InAppPurchase>();
		billing.AddComponent<IlsGoogleIAB>();
		GameObject analytics = Build.Obj("GameAnalytics", root);
		analytics.AddComponent<GameAnalytics>();
		Build.Set(analytics.AddComponent<GoogleAnalyticsPlugin>(), "googleAnalytics", analytics.AddComponent<GoogleAnalyticsV3>());
		Build.Add<GooglePlaySocialPlatform>("GooglePlaySocialPlatform", root);
		Build.Add<AchievementManager>("AchievementManager", root);
		BossStages(Build.Add<BossController>("BossController", root));
	}

	/// <summary>
	/// Dragging the board camera: a plane behind the UI takes the drag (BoardCameraHelper).
	/// </summary>
	static void BoardView(GameObject gameCamera)
	{
		DragObject drag = Build.Add<DragObject>("DragBoard", UI_root.transform, 0, 0, 100);
		drag.gameObject.AddComponent<BoxCollider>();
		drag.gameObject.AddComponent<OneEuroFilterBehaviour>();
		Build.Set(drag, "objectToDrag", gameCamera.transform);
		Build.Set(drag, "nguiCamera", UICamera);
		BoardCameraHelper helper = Build.Add<BoardCameraHelper>("BoardCameraHelper", Managers_root.transform);
		Build.Set(helper, "dragObjectCamera", UICamera);
		Build.Set(helper, "boardCamera", gameCamera.GetComponent<BoardCamera>());
		Build.Set(helper, "dragObject", drag);
	}
}
