// The Game scene's NGUI root: the UI camera, UIMenuManager with its screens and pop-ups, wired as in the scene file.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Where a screen waits while closed; Open tweens it to its target at the centre.
	/// </summary>
	const float Offscreen = 2000f;

	/// <summary>
	/// The UI sits far behind the board and grid, so rays through the UI never meet their colliders, nor the other way.
	/// </summary>
	const float UIDepth = 5000f;

	/// <summary>
	/// NGUI's root, scaled so that a unit is a screen pixel, with its camera.
	/// </summary>
	static void UIRoot()
	{
		UI_root = Build.Obj("UI Root", null, 0, 0, UIDepth);
		UI_root.transform.localScale = Vector3.one * (2f / UnityEngine.Screen.height);
		UICamera = Build.Add<Camera>("Camera", UI_root.transform, 0, 0, -1000);
		UICamera.orthographicSize = 1f;
	}

	static void UI()
	{
		UIRoot();
		UIMenuManager menus = Build.Add<UIMenuManager>("Menus", UI_root.transform);
		Transform m = menus.transform;

		UIWelcomeScreen welcome = Screen<UIWelcomeScreen>(m, "WelcomeScreen", false);
		Button(welcome.transform, "PlayButton", welcome.gameObject, "OpenMaps", 0, -100);
		Build.Set(welcome, "m_facebookButton", Button(welcome.transform, "FacebookButton", welcome.gameObject, "FacebookConnect", 0, -220));
		Button(welcome.transform, "InfoButton", welcome.gameObject, "I_Button", 260, -420);
		Build.Set(welcome, "m_childrenToDisable", new GameObject[0]);
		Build.Set(menus, "m_uiWelcomeScreen", welcome);

		Build.Set(menus, "m_uiHud", BossHud(HudMenus(Hud(Screen<UIHud>(m, "Hud", false)))));
		Build.Set(menus, "m_uiMapSelect", MapSelect(m));
		Build.Set(menus, "m_uiAvatar", Avatar(m));
		Build.Set(menus, "m_uiShop", Shop(m));
		Build.Set(menus, "m_uiPreMatch", PreMatch(m));
		Build.Set(menus, "m_uiPowerUp", PowerUpScreen(m));
		Build.Set(menus, "m_uiResultsWin", ResultsWin(m));
		Build.Set(menus, "m_uiResultsWinCompletedGame", CompletedGame(m));
		Build.Set(menus, "m_uiResultsLose", ResultsLose(m));
		Build.Set(menus, "m_uiPause", Pause(m));
		Build.Set(menus, "m_uiCredits", Credits(m));

		Tutorial(Screen<UITutorial>(m, "Tutorial", true));

		Build.Set(menus, "m_uiFacebookSharePopUp", SharePopUp(PopUp<UIFacebookSharePopUp>(m, "FacebookSharePopUp")));
		Build.Set(menus, "m_genericPopUp", GenericPopUp(PopUp<UIGenericPopUp>(m, "GenericPopUp")));
		Build.Set(menus, "m_needToBuyPopUp", NeedToBuy(m));
		Build.Set(menus, "m_uiPausePopUp", PausePopUp(m));
		Build.Set(menus, "m_uiSelectNumberPopUp", NumberPopUp(PopUp<UISelectNumberPopUp>(m, "SelectNumberPopUp")));
		Build.Set(menus, "m_uiPowerUpPopUp", PowerUpPopUp(m));
		Build.Set(menus, "m_lifePopUp", PopUp<UILifePopUp>(m, "LifePopUp"));
		Build.Set(menus, "m_syncConflictPopUp", SyncConflict(PopUp<UISyncConflictPopUp>(m, "SyncConflictPopUp")));
		Build.Set(menus, "m_uiLevelUpPopUp", LevelUp(m));
		UIWaitingPopUp waiting = PurchaseResults(PopUp<UIWaitingPopUp>(m, "WaitingPopUp"));
		Build.Set(waiting, "screenBlocker", Blocker(waiting.transform, "ScreenBlocker"));
		Build.Set(menus, "m_uiWaitingPopUp", waiting);
		UIPopUpBlocker blocker = PopUp<UIPopUpBlocker>(m, "PopUpBlocker");
		blocker.gameObject.SetActive(true);
		blocker.planeCollider = Blocker(blocker.transform, "PlaneCollider");
		blocker.planeCollider.SetActive(false);
		Build.Set(menus, "m_pupUpBlocker", blocker);
		Build.Set(menus, "m_tempFeedBackLabel", Build.Add<UILabel>("FeedBackLabel", m, 0, 300));
		menus.m_tempFeedBackLabel.gameObject.SetActive(false);
		Build.Set(menus, "background", Build.Add<UISprite>("Background", m, 0, 0, 10).gameObject);
	}

	/// <summary>
	/// A screen under the menus; one that slides in waits off screen with its target at the centre.
	/// </summary>
	static T Screen<T>(Transform parent, string name, bool slides) where T : UIScreen
	{
		T screen = Build.Add<T>(name, parent, 0, slides ? Offscreen : 0);
		return screen;
	}

	static T PopUp<T>(Transform parent, string name) where T : Component
	{
		T popUp = Build.Add<T>(name, parent, 0, 0, -5);
		popUp.gameObject.SetActive(false);
		return popUp;
	}

	/// <summary>
	/// A full-screen plane that takes the touches behind a pop-up.
	/// </summary>
	static GameObject Blocker(Transform parent, string name)
	{
		GameObject plane = Build.Obj(name, parent, 0, 0, 1);
		plane.AddComponent<BoxCollider>().size = new Vector3(UnityEngine.Screen.width, UnityEngine.Screen.height, 1);
		plane.AddComponent<MeshRenderer>().material = new Material();
		return plane;
	}

	/// <summary>
	/// An NGUI button: a collider, UIButton and UIButtonMessage sending the function to the target,
	/// with its sprite.
	/// </summary>
	static GameObject Button(Transform parent, string name, GameObject target, string function, float x, float y)
	{
		GameObject b = Build.Obj(name, parent, x, y, -1);
		b.AddComponent<BoxCollider>().size = new Vector3(200, 80, 1);
		b.AddComponent<UIButton>();
		UIButtonMessage message = b.AddComponent<UIButtonMessage>();
		message.target = target;
		message.functionName = function;
		b.AddComponent<UISprite>().spriteName = name;
		return b;
	}
}
