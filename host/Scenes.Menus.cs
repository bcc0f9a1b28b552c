// The menus around play, as the Game scene holds them: the world maps with their stage tiles and top bar, the pre-match panel, the results screens, the level-up pop-up, the HUD's pause button and lives, pause, profile with the character sheet, credits.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	/// <summary>
	/// Where the maps beside the centred one wait; the maps are drawn at half size and zoom to full, their
	/// tiles (and friends) in a layer at twice the map's scale, one unit a pixel before zooming.
	/// </summary>
	const float MapSide = 1000f, MapScale = 0.5f;

	/// <summary>
	/// Builds the world-map screen. A panel holds three reference points: the centre, the left one
	/// at -MapSide and the right one at +MapSide. The panel also holds one map per world. Each map
	/// has its stage tiles, which are buttons, plus its drag and swipe handlers. The top bar and
	/// the bottom bar (sound, shop, zoom, profile, lives and coins) are placed directly on the
	/// screen, outside the panel.
	/// </summary>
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
			// Only world 1's map starts centred at x 0. Every other map starts at x MapSide, the
			// same point as the right reference.
			UIMapScreen map = maps[w] = Build.Add<UIMapScreen>("Map" + (w + 1), panel, w == 0 ? 0 : MapSide);
			map.transform.localScale = Vector3.one * MapScale;
			// The collider size is divided by MapScale so that, once the map's 0.5 scale applies,
			// the touch area still covers 640 by 960 screen units (1280 × 0.5 = 640).
			map.gameObject.AddComponent<BoxCollider>().size = new Vector3(640, 960, 1) / MapScale;
			(map.m_mapBg = map.gameObject.AddComponent<UISprite>()).spriteName = "map_world_" + (w + 1);
			Build.Set(map.gameObject.AddComponent<SwipeWorlds>(), "m_target", select);
			map.gameObject.AddComponent<OneEuroFilterBehaviour>();
			// Set returns its target, so the DragObject can be configured in one chain. The limits
			// set next are applied to that same instance.
			DragObject drag = Build.Set(Build.Set(Build.Set(map.gameObject.AddComponent<DragObject>(), "objectToDrag", map.transform), "nguiCamera", UICamera), "slowingTime", 0.3f);
			drag.SetLimits(-320, 320, -480, 480);
			Transform tiles = Build.Obj("Tiles", map.transform).transform;
			// Scaling the tile layer by 1/MapScale (2) cancels the map's 0.5 scale. A tile offset
			// of 200 therefore stays 200 units before zooming.
			tiles.localScale = Vector3.one / MapScale;
			Build.Set(Build.Set(map, "m_friendsTransform", tiles), "m_friendTilePrefab", FriendTile());
			for (int s = 0; s < StagesPerWorld; s++)
			{
				// Stages are laid out in three columns and four rows. Column x is 200 × (s % 3 -
				// 1), which gives -200, 0 or 200. Row y is 350 - 200 × (s / 3), which gives 350,
				// 150, -50 or -250. For example, stage index 4 sits at (0, 150).
				GameObject tile = Button(tiles, "Tile" + (s + 1), null, "onClick", 200 * (s % 3 - 1), 350 - 200 * (s / 3));
				tile.AddComponent<UIMapTile>().mapScreen = map;
				// The blink sprite sits one unit nearer the camera than its tile, so it draws on
				// top.
				FadeColor blink = Build.Add<FadeColor>("Blink", tile.transform, 0, 0, -1);
				blink.gameObject.AddComponent<UISprite>().spriteName = "tile_next";
				// The blink fades between white and yellow over a duration of 0.5.
				Build.Set(Build.Set(blink, "m_duration", 0.5f), "m_colors", new[] { Color.white, Color.yellow });
			}
		}
		Build.Set(select, "m_mapObjects", maps);
		Build.Set(select, "mArrowLeft", Button(t, "ArrowLeft", select.gameObject, "ArrowLeft", -280, 60));
		Build.Set(select, "mArrowRight", Button(t, "ArrowRight", select.gameObject, "ArrowRight", 280, 60));
		Build.Set(select, "m_zoomSprite", Button(t, "ZoomButton", select.gameObject, "ZoomMap", 200, -420));
		// The sound button starts on the sound-on icon. Its UISprite is then stored so the screen
		// can swap the icon.
		UISprite sound = Button(t, "SoundButton", select.gameObject, "Sound", -200, -420).GetComponent<UISprite>();
		sound.spriteName = "icon_sound_on";
		Build.Set(select, "m_soundSprite", sound);
		Button(t, "ShopButton", select.gameObject, "OpenUiShop", 0, -420);
		Button(t, "ProfileButton", select.gameObject, "OpenUiAvatar", -220, 440);
		Build.Set(select, "m_playerLevel", Label(t, "PlayerLevel", -220, 380));
		Build.Set(select, "m_xpBar", Build.Add<UIFilledSprite>("XpBar", t, -220, 360, -1));
		// The lives button carries the UILives component. LifeIcons fills that component with five
		// icons and a count label before it is stored in m_uiLives.
		Build.Set(select, "m_uiLives", LifeIcons(Button(t, "Lives", select.gameObject, "OpenUIShopLives", 0, 440).AddComponent<UILives>()));
		Button(t, "CoinsButton", select.gameObject, "OpenUIShopCoins", 220, 440);
		Build.Set(select, "m_coinsLabel", Label(t, "coinsLabel", 220, 380));
		return select;
	}

	/// <summary>
	/// Builds the pre-match panel as a sliding overlay with a blocker. It shows the title, goal,
	/// best score and time, three medals at y 100, two missions starting at y -20, six power-up
	/// slots, and Close and Play buttons.
	/// </summary>
	static UIPreMatch PreMatch(Transform parent)
	{
		UIPreMatch pre = Overlay<UIPreMatch>(parent, "PreMatch", "m_targetTransform", "m_screenBlocker");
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
			// The six slots are spaced 100 apart, from x -250 for the first to 250 for the last,
			// at y -250.
			GameObject slot = Build.Obj("Slot" + (i + 1), t, 100 * i - 250, -250, -1);
			slot.AddComponent<BoxCollider>().size = new Vector3(90, 90, 1);
			slot.AddComponent<UIButton>();
			// The slot's sprite is stored as its background. Its name is then set to slot_free
			// through the slot's SpriteBackground property.
			Build.Set(slot.AddComponent<UIPowerUpSlot>(), "m_spriteBackground", slot.AddComponent<UISprite>()).SpriteBackground.spriteName = "slot_free";
		}
		Button(t, "CloseButton", pre.gameObject, "CloseButton", -150, -400);
		Button(t, "PlayButton", pre.gameObject, "PlayButton", 150, -400);
		return pre;
	}

	static UIResultsWin ResultsWin(Transform parent)
	{
		// The win screen's medals sit at y 200 and its missions start at y 60.
		UIResultsWin win = Screen<UIResultsWin>(parent, "ResultsWin", true);
		Transform t = win.transform;
		Build.Set(win, "m_tweenDuration", 0.3f);
		Build.Set(win, "m_scoreCounter", Label(t, "Score", 0, 320));
		Build.Set(win, "m_grades", Grades(t, 200));
		Build.Set(win, "m_missions", Missions(t, 60));
		// Both avatar sprites are placed at the same point, (0, -150).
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
		// Five life elements sit at x 100 × (i - 3), which runs from -200 to 200. Each one
		// switches between life_empty and life_full.
		Build.Set(lose, "m_myLives", Enumerable.Range(1, 5).Select(i => Element(t, "Life" + i, 100 * (i - 3), 100, "life_empty", "life_full")));
		Build.Set(lose, "m_quitButton", Button(t, "Quit", lose.gameObject, "Quit", -150, -350));
		Build.Set(lose, "m_retryButton", Button(t, "Retry", lose.gameObject, "Retry", 150, -350));
		return lose;
	}

	/// <summary>
	/// It opens in place (no slide); its animation has played to the last state, the one that lets Quit through.
	/// </summary>
	static UIResultsWinCompletedGame CompletedGame(Transform parent)
	{
		// The false flag passed to Screen matches the in-place opening described above. The
		// slide-in screens in this file pass true.
		UIResultsWinCompletedGame done = Screen<UIResultsWinCompletedGame>(parent, "ResultsWinCompletedGame", false);
		Animator anim = done.gameObject.AddComponent<Animator>();
		anim.Play("Success_2");
		Build.Set(done, "m_anim", anim);
		Button(done.transform, "Quit", done.gameObject, "Quit", 0, -350);
		return done;
	}

	static UILevelUpPopUp LevelUp(Transform parent)
	{
		// The pop-up shows the new level and a Close button. A SoundPlayOnEvent plays the LevelUp
		// sound effect whenever the pop-up is enabled.
		UILevelUpPopUp popUp = PopUp<UILevelUpPopUp>(parent, "LevelUpPopUp");
		Build.Set(popUp, "m_levelCounter", Label(popUp.transform, "Level", 0, 100));
		Button(popUp.transform, "CloseButton", popUp.gameObject, "Close", 0, -200);
		SoundPlayOnEvent jingle = popUp.gameObject.AddComponent<SoundPlayOnEvent>();
		// The alias list is given as an empty list rather than left null, in keeping with how
		// Unity's serializer leaves lists in a scene.
		jingle.events.Add(new SoundPlayOnEvent.EventInformation { OnEnable = true, eventType = SoundPlayOnEvent.EventInformation.EventTypeSound.PlayFX, audioAlias = "LevelUp", audioAliasList = new List<string>() });
		return popUp;
	}

	/// <summary>
	/// A screen that slides in over the others: it and its target stand nearer the camera than the screens
	/// below, whose touches its blocker (if it has one) takes.
	/// </summary>
	static T Overlay<T>(Transform parent, string name, string targetField, string blockerField) where T : UIScreen
	{
		// The screen and its target share the same z, so the target keeps the overlay's depth once
		// the screen has slid to it from Offscreen.
		const float z = -3;
		T screen = Screen<T>(parent, name, true);
		screen.transform.localPosition = new Vector3(0, Offscreen, z);
		Build.Set(screen, targetField, Build.Obj("Target", screen.transform, 0, 0, z));
		if (blockerField != null) Build.Set(screen, blockerField, Blocker(screen.transform, "Blocker"));
		return screen;
	}

	/// <summary>
	/// Five life icons and the count.
	/// </summary>
	static UILives LifeIcons(UILives lives)
	{
		Transform t = lives.transform;
		// The five icons sit 30 apart, at x -60, -30, 0, 30 and 60. The count label stands to
		// their right at x 100.
		Build.Set(lives, "m_lives", Enumerable.Range(1, 5).Select(i => Sprite(t, "Life" + i, 30 * (i - 3), 0)));
		Build.Set(lives, "m_livesText", Label(t, "LivesText", 100, 0));
		return lives;
	}

	static UIHud HudMenus(UIHud hud)
	{
		Button(hud.transform, "PauseButton", hud.gameObject, "OnPause", -250, 140);
		// The HUD's UILives component already exists. It is read back from the m_uiLives field and
		// filled in place, rather than a new one being created.
		LifeIcons((UILives)Build.Get(hud, "m_uiLives"));
		return hud;
	}

	static UIPause Pause(Transform parent)
	{
		UIPause pause = Overlay<UIPause>(parent, "Pause", "m_targetTransform", "m_screenBlocker");
		Transform t = pause.transform;
		Build.Set(pause, "m_tweenDuration", 0.3f);
		Build.Set(pause, "m_currentWorldLevelLabel", Label(t, "WorldLevel", 0, 400));
		// The two mission rows land at y 250 and y 170. They are stored in two separate fields
		// instead of an array.
		UIMission[] missions = Missions(t, 250);
		pause.m_mission_0 = missions[0];
		pause.m_mission_1 = missions[1];
		// The array holds pairs of object name and message name. A shared name such as Quit means
		// that button both is named Quit and sends Quit.
		string[] buttons = { "Resume", "Resume", "Restart", "Restart", "Shop", "OnShop", "Quit", "Quit" };
		for (int i = 0; i < buttons.Length; i += 2)
		{
			// The index advances by 2, so y = -50 × i gives Resume 0, Restart -100, Shop -200 and
			// Quit -300.
			Button(t, buttons[i], pause.gameObject, buttons[i + 1], 0, -50 * i);
		}
		return pause;
	}

	/// <summary>
	/// Asks before a restart or a quit: Yes goes on, No closes.
	/// </summary>
	static UIPausePopUp PausePopUp(Transform parent)
	{
		UIPausePopUp popUp = PopUp<UIPausePopUp>(parent, "PausePopUp");
		Transform t = popUp.transform;
		popUp.popUptitle = Label(t, "Title", 0, 150);
		popUp.popUpmessage = Label(t, "Message", 0, 50);
		Button(t, "Yes", popUp.gameObject, "OnYes", 120, -100);
		// No sends Close, which closes the pop-up without going on. Yes sends OnYes.
		Button(t, "No", popUp.gameObject, "Close", -120, -100);
		return popUp;
	}

	static UIAvatar Avatar(Transform parent)
	{
		// The avatar overlay's slide target is stored in toCenter and its blocker in
		// avatarBlocker.
		UIAvatar avatar = Overlay<UIAvatar>(parent, "Avatar", "toCenter", "avatarBlocker");
		// The labels, photo and experience bar go under the Profile child. The character sheet and
		// the close button are parented to the avatar screen itself.
		Transform t = avatar.transform, p = (avatar.profileScreen = Build.Obj("Profile", t)).transform;
		avatar.velocity = 0.3f;
		avatar.playerPhoto = Build.Add<UITexture>("Photo", p, -200, 400, -1);
		avatar.playerNameLabel = Label(p, "Name", 60, 430);
		avatar.playerLevellabel = Label(p, "Level", 60, 380);
		Build.Set(avatar, "m_xpBar", Build.Add<UIFilledSprite>("XpBar", p, 60, 350, -1));
		avatar.currentWorldLevelLabel = Label(p, "WorldLevel", 0, 290);
		avatar.bronzeGradeLabel = Label(p, "Bronze", -200, 230);
		avatar.silverGradeLabel = Label(p, "Silver", 0, 230);
		avatar.goldGradeLabel = Label(p, "Gold", 200, 230);
		avatar.achievementNameLabel = Label(p, "AchievementName", 0, 170);
		avatar.achievementDescriptionLabel = Label(p, "AchievementDescription", 0, 120);
		CharacterSheetScreen(t);
		Button(t, "CloseButton", avatar.gameObject, "CloseUI", 0, -420);
		return avatar;
	}

	/// <summary>
	/// The character sheet under the profile: each attribute's value, with a button that spends a point on it.
	/// </summary>
	static void CharacterSheetScreen(Transform parent)
	{
		// Builds a six-row sheet at y 40 with rows 70 apart. Each AttributeField is stored in the
		// sheet field named attrib plus the row name, for example attribAttack.
		UICharacterSheetScreen sheet = Build.Add<UICharacterSheetScreen>("CharacterSheet", parent, 0, 40);
		string[] names = { "Attack", "Defense", "Health", "Critical", "Agility", "StatPoints" };
		for (int i = 0; i < names.Length; i++)
		{
			AttributeField field = Build.Add<AttributeField>(names[i], sheet.transform, 0, -70 * i);
			(field.attributeName = Build.Add<tk2dTextMesh>("Name", field.transform, -150, 0, -1)).text = names[i];
			field.attributeValue = Build.Add<tk2dTextMesh>("Value", field.transform, 50, 0, -1);
			// Only the first five rows get an Add button, which sends Set plus the row name (for
			// example SetAttack). StatPoints is shown without a button.
			if (i < 5) Button(field.transform, "Add", sheet.gameObject, "Set" + names[i], 180, 0).GetComponent<BoxCollider>().size = new Vector3(80, 60, 1);
			Build.Set(sheet, "attrib" + names[i], field);
		}
	}

	/// <summary>
	/// One label a line of Resources/Credits, a line height apart (the line prefab's y scale).
	/// </summary>
	static UICredits Credits(Transform parent)
	{
		UICredits credits = Overlay<UICredits>(parent, "Credits", "m_insideScreenPosition", "m_screenBlocker");
		Transform t = credits.transform;
		Build.Set(credits, "m_creditsAsset", Resources.Load("Credits"));
		UILabel line = Asset<UILabel>("CreditsLine");
		line.transform.localScale = new Vector3(40, 40, 1);
		Build.Set(credits, "m_creditsLinePrefab", line);
		UIDraggablePanel lines = Build.Add<UIDraggablePanel>("Lines", t, 0, 350, -1);
		Build.Set(Build.Set(credits, "m_linesParent", lines.transform), "m_draggablePanel", lines);
		Button(t, "CloseButton", credits.gameObject, "Close", 0, -300);
		return credits;
	}

	static UILabel Label(Transform parent, string name, float x, float y)
	{
		// Every label is placed at z -1, one unit in front of its parent.
		return Build.Add<UILabel>(name, parent, x, y, -1);
	}

	static UISprite Sprite(Transform parent, string name, float x, float y)
	{
		// The object's name doubles as the sprite name, so callers pass the art's name as the
		// object name, as with avatar_neutral.
		UISprite sprite = Build.Add<UISprite>(name, parent, x, y, -1);
		sprite.spriteName = name;
		return sprite;
	}

	/// <summary>
	/// Three medals: sprite 0 to 2 is the medal earned in that place, 3 the empty place.
	/// </summary>
	static UIElement[] Grades(Transform parent, float y)
	{
		// The medals sit at x -120, 0 and 120. The order of the sprite names is the index order
		// that the comment above describes.
		return Enumerable.Range(1, 3).Select(i => Element(parent, "Grade" + i, 120 * (i - 2), y, "medal_bronze", "medal_silver", "medal_gold", "medal_empty")).ToArray();
	}

	/// <summary>
	/// A sprite that UIElement switches between the named sprites.
	/// </summary>
	static UIElement Element(Transform parent, string name, float x, float y, params string[] sprites)
	{
		// The sprite's starting name is the element's object name, for example Grade1, until
		// UIElement switches it to one of the given names.
		UISprite sprite = Sprite(parent, name, x, y);
		return Build.Set(Build.Set(sprite.gameObject.AddComponent<UIElement>(), "m_sprite", sprite), "m_spriteNames", sprites);
	}

	static UIMission[] Missions(Transform parent, float y)
	{
		UIMission[] missions = new UIMission[2];
		for (int i = 0; i < 2; i++)
		{
			// Each mission row sits 80 below the one before it. With y 250 the rows land at 250
			// and 170. Within a row, the description is at x 0, the counter at 220 and the check
			// mark at -260.
			Transform m = (missions[i] = Build.Add<UIMission>("Mission" + (i + 1), parent, 0, y - 80 * i, -1)).transform;
			Build.Set(missions[i], "m_missionDescription", Label(m, "Description", 0, 0));
			Build.Set(missions[i], "m_missionCounter", Label(m, "Counter", 220, 0));
			Build.Set(missions[i], "m_checkedSprite", Sprite(m, "Check", -260, 0));
		}
		return missions;
	}
}
