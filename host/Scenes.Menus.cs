// The menus around play, as the Game scene holds them: the world maps with their stage tiles, the pre-match panel, the results screens and the level-up pop-up.
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Where the maps beside the centred one wait; the maps are drawn at half size and zoom to full, their
	/// tiles (and friends) in a layer at twice the map's scale, one unit a pixel before zooming.
	/// </summary>
	const float MapSide = 1000f, MapScale = 0.5f;

	static UIMapSelect MapSelect(Transform parent)
	{
		UIMapSelect select = Screen<UIMapSelect>(parent, "MapSelect", false);
		Transform t = select.transform, panel = Build.Obj("PanelMap", t).transform;
		Build.Set(select, "m_panelMap", panel);
		Build.Set(select, "m_centerRef", Build.Obj("CenterRef", panel));
		Build.Set(select, "m_leftRef", Build.Obj("LeftRef", panel, -MapSide));
		Build.Set(select, "m_rightRef", Build.Obj("RightRef", panel, MapSide));
		UIMapScreen[] maps = new UIMapScreen[WorldCount];
		for (int w = 0; w < WorldCount; w++)
		{
			UIMapScreen map = maps[w] = Build.Add<UIMapScreen>("Map" + (w + 1), panel, w == 0 ? 0 : MapSide);
			map.transform.localScale = Vector3.one * MapScale;
			map.gameObject.AddComponent<BoxCollider>().size = new Vector3(640, 960, 1) / MapScale;
			(map.m_mapBg = map.gameObject.AddComponent<UISprite>()).spriteName = "map_world_" + (w + 1);
			Build.Set(map.gameObject.AddComponent<SwipeWorlds>(), "m_target", select);
			map.gameObject.AddComponent<OneEuroFilterBehaviour>();
			DragObject drag = Build.Set(Build.Set(Build.Set(map.gameObject.AddComponent<DragObject>(), "objectToDrag", map.transform), "nguiCamera", UICamera), "slowingTime", 0.3f);
			drag.SetLimits(-320, 320, -480, 480);
			Transform tiles = Build.Obj("Tiles", map.transform).transform;
			tiles.localScale = Vector3.one / MapScale;
			Build.Set(map, "m_friendsTransform", tiles);
			for (int s = 0; s < StagesPerWorld; s++)
			{
				GameObject tile = Button(tiles, "Tile" + (s + 1), null, "onClick", 200 * (s % 3 - 1), 350 - 200 * (s / 3));
				tile.AddComponent<UIMapTile>().mapScreen = map;
				FadeColor blink = Build.Add<FadeColor>("Blink", tile.transform, 0, 0, -1);
				blink.gameObject.AddComponent<UISprite>().spriteName = "tile_next";
				Build.Set(Build.Set(blink, "m_duration", 0.5f), "m_colors", new[] { Color.white, Color.yellow });
			}
		}
		Build.Set(select, "m_mapObjects", maps);
		Build.Set(select, "mArrowLeft", Button(t, "ArrowLeft", select.gameObject, "ArrowLeft", -280, 60));
		Build.Set(select, "mArrowRight", Button(t, "ArrowRight", select.gameObject, "ArrowRight", 280, 60));
		Build.Set(select, "m_zoomSprite", Button(t, "ZoomButton", select.gameObject, "ZoomMap", 200, -420));
		Build.Set(select, "m_soundSprite", Button(t, "SoundButton", select.gameObject, "Sound", -200, -420));
		return select;
	}

	static UIPreMatch PreMatch(Transform parent)
	{
		UIPreMatch pre = Screen<UIPreMatch>(parent, "PreMatch", true);
		Transform t = pre.transform;
		Build.Set(pre, "m_tweenDuration", 0.3f);
		Build.Set(pre, "m_titleLabel", Label(t, "Title", 0, 400));
		Build.Set(pre, "m_levelIcon", Sprite(t, "GoalIcon", -220, 300));
		Build.Set(pre, "m_levelDescriptionLabel", Label(t, "Goal", 60, 300));
		Build.Set(pre, "m_scoreLabel", Label(t, "BestScore", -150, 200));
		Build.Set(pre, "m_timeLabel", Label(t, "BestTime", 150, 200));
		Build.Set(pre, "m_grades", Grades(t, 100));
		Build.Set(pre, "m_missions", Missions(t, -20));
		for (int i = 0; i < 6; i++)
		{
			GameObject slot = Build.Obj("Slot" + (i + 1), t, 100 * i - 250, -250, -1);
			slot.AddComponent<BoxCollider>().size = new Vector3(90, 90, 1);
			slot.AddComponent<UIButton>();
			Build.Set(slot.AddComponent<UIPowerUpSlot>(), "m_spriteBackground", slot.AddComponent<UISprite>()).SpriteBackground.spriteName = "slot_free";
		}
		Button(t, "CloseButton", pre.gameObject, "CloseButton", -150, -400);
		Button(t, "PlayButton", pre.gameObject, "PlayButton", 150, -400);
		return pre;
	}

	static UIResultsWin ResultsWin(Transform parent)
	{
		UIResultsWin win = Screen<UIResultsWin>(parent, "ResultsWin", true);
		Transform t = win.transform;
		Build.Set(win, "m_tweenDuration", 0.3f);
		Build.Set(win, "m_scoreCounter", Label(t, "Score", 0, 320));
		Build.Set(win, "m_grades", Grades(t, 200));
		Build.Set(win, "m_missions", Missions(t, 60));
		Build.Set(win, "m_neutralAvatar", Sprite(t, "avatar_neutral", 0, -150));
		Build.Set(win, "m_happyAvatar", Sprite(t, "avatar_happy", 0, -150));
		Button(t, "Quit", win.gameObject, "Quit", -220, -350);
		Build.Set(win, "m_retryButton", Button(t, "Retry", win.gameObject, "Retry", 0, -350));
		Button(t, "Continue", win.gameObject, "Continue", 220, -350);
		return win;
	}

	static UIResultsLose ResultsLose(Transform parent)
	{
		UIResultsLose lose = Screen<UIResultsLose>(parent, "ResultsLose", true);
		Transform t = lose.transform;
		Build.Set(lose, "m_tweenDuration", 0.3f);
		Build.Set(lose, "m_scoreCounter", Label(t, "Score", 0, 320));
		Build.Set(lose, "m_livesDescription", Label(t, "Lives", 0, 200));
		Build.Set(lose, "m_quitButton", Button(t, "Quit", lose.gameObject, "Quit", -150, -350));
		Build.Set(lose, "m_retryButton", Button(t, "Retry", lose.gameObject, "Retry", 150, -350));
		return lose;
	}

	/// <summary>
	/// It opens in place (no slide); its animation has played to the last state, the one that lets Quit through.
	/// </summary>
	static UIResultsWinCompletedGame CompletedGame(Transform parent)
	{
		UIResultsWinCompletedGame done = Screen<UIResultsWinCompletedGame>(parent, "ResultsWinCompletedGame", false);
		Animator anim = done.gameObject.AddComponent<Animator>();
		anim.Play("Success_2");
		Build.Set(done, "m_anim", anim);
		Button(done.transform, "Quit", done.gameObject, "Quit", 0, -350);
		return done;
	}

	static UILevelUpPopUp LevelUp(Transform parent)
	{
		UILevelUpPopUp popUp = PopUp<UILevelUpPopUp>(parent, "LevelUpPopUp");
		Build.Set(popUp, "m_levelCounter", Label(popUp.transform, "Level", 0, 100));
		Button(popUp.transform, "CloseButton", popUp.gameObject, "Close", 0, -200);
		return popUp;
	}

	static UILabel Label(Transform parent, string name, float x, float y)
	{
		return Build.Add<UILabel>(name, parent, x, y, -1);
	}

	static UISprite Sprite(Transform parent, string name, float x, float y)
	{
		UISprite sprite = Build.Add<UISprite>(name, parent, x, y, -1);
		sprite.spriteName = name;
		return sprite;
	}

	/// <summary>
	/// Three medals: sprite 0 to 2 is the medal earned in that place, 3 the empty place.
	/// </summary>
	static UIElement[] Grades(Transform parent, float y)
	{
		UIElement[] grades = new UIElement[3];
		for (int i = 0; i < 3; i++)
		{
			UISprite sprite = Sprite(parent, "Grade" + (i + 1), 120 * (i - 1), y);
			grades[i] = Build.Set(Build.Set(sprite.gameObject.AddComponent<UIElement>(), "m_sprite", sprite), "m_spriteNames", new[] { "medal_bronze", "medal_silver", "medal_gold", "medal_empty" });
		}
		return grades;
	}

	static UIMission[] Missions(Transform parent, float y)
	{
		UIMission[] missions = new UIMission[2];
		for (int i = 0; i < 2; i++)
		{
			Transform m = (missions[i] = Build.Add<UIMission>("Mission" + (i + 1), parent, 0, y - 80 * i, -1)).transform;
			Build.Set(missions[i], "m_missionDescription", Label(m, "Description", 0, 0));
			Build.Set(missions[i], "m_missionCounter", Label(m, "Counter", 220, 0));
			Build.Set(missions[i], "m_checkedSprite", Sprite(m, "Check", -260, 0));
		}
		return missions;
	}
}
