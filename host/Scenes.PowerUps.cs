// The Game scene's power-up parts: a prefab a kind with its cost, cooldown and per-stage limit, the pre-match booster screen
// (its slots are the pre-match's), the HUD's power-up button and the in-play power-up pop-up with its button prefab.
using System;
using System.Linq;
using UnityEngine;

public static partial class Scenes
{
	static PowerUp[] PowerUpPrefabs;

	/// <summary>
	/// Per kind: the coins a use costs without stock or full gauge, the combinations before the next use, the uses a
	/// stage allows (-1: any); the shield takes 50 damage for 15 seconds.
	/// </summary>
	static PowerUp[] PowerUpKinds()
	{
		Type[] kinds = { typeof(SwitchTwoTiles), typeof(FreeCombination), typeof(GoToTresor), typeof(GoldToMovement), typeof(GoBack), typeof(FreeMove), typeof(LifeRestore), typeof(BonusAddOrSub), typeof(Shield), typeof(Invincible), typeof(TrapCancel) };
		int[,] values = { { 30, 2, -1 }, { 40, 3, 2 }, { 60, 0, 1 }, { 30, 2, -1 }, { 20, 1, -1 }, { 50, 3, 2 }, { 40, 0, 1 }, { 20, 1, -1 }, { 30, 3, -1 }, { 50, 5, 1 }, { 20, 2, -1 } };
		return kinds.Select((kind, i) =>
		{
			PowerUp p = (PowerUp)Build.Obj(kind.Name).AddComponent(kind);
			p.Type = (PowerUpType)(i + 1);
			p.Description = "PowerUp_" + p.Type + "_Description";
			p.SpriteName = "powerup_" + p.Type;
			p.Cost = values[i, 0];
			p.Cooldown = values[i, 1];
			p.MaxUseByLevel = values[i, 2];
			if (p is Shield) Build.Set(Build.Set(p, "m_shieldHealth", 50), "m_shieldTime", 15);
			Engine.MakeAsset(p.gameObject);
			return p;
		}).ToArray();
	}

	/// <summary>
	/// The booster screen slides over the pre-match panel, its buttons before the panel's slots and blocker: a button a
	/// kind, dragged onto a pre-match slot.
	/// </summary>
	static UIPowerUp PowerUpScreen(Transform parent)
	{
		PowerUpPrefabs = PowerUpKinds();
		Build.Set(UnityEngine.Object.FindObjectOfType(typeof(StageManager)), "m_powerUpsPrefabs", PowerUpPrefabs);
		UIPowerUp screen = Overlay<UIPowerUp>(parent, "PowerUp", "m_targetTransform", null);
		Transform t = screen.transform;
		Build.Set(screen, "m_tweenDuration", 0.3f);
		Build.Set(screen, "m_powerUpSlots", parent.GetComponentsInChildren<UIPowerUpSlot>(true));
		Build.Set(Build.Set(screen, "m_spriteFreeSlot", "slot_free"), "m_spriteLockedSlot", "slot_locked");
		Build.Set(screen, "m_powerUpDescriptionLabel", Label(t, "Description", 0, 60));
		Build.Set(screen, "m_uiPowerUpButtonContent", PowerUpPrefabs.Select((p, i) =>
		{
			GameObject b = Build.Obj(p.Type.ToString(), t, 160 * (i % 4) - 240, 380 - 110 * (i / 4), -2);
			b.AddComponent<BoxCollider>().size = new Vector3(90, 90, 1);
			b.AddComponent<UIButton>();
			UIPowerUpButtonContent content = b.AddComponent<UIPowerUpButtonContent>();
			(content.BackgroundSprite = b.AddComponent<UISprite>()).spriteName = p.SpriteName;
			content.HighlightSprite = Sprite(b.transform, "powerup_highlight", 0, 0);
			Build.Set(Build.Set(Build.Set(content, "m_canDrag", true), "m_nguiCam", UICamera), "m_uiPowerUp", screen);
			Build.Set(Build.Set(content, "m_myPowerUp", p), "m_lockSprite", Sprite(b.transform, "powerup_lock", 0, 0));
			return Build.Set(content, "m_amountLabel", Label(b.transform, "Amount", 30, -30));
		}));
		Button(t, "CloseButton", screen.gameObject, "CloseUI", 0, -120);
		return screen;
	}

	/// <summary>
	/// The pop-up lays its buttons out by their sprite's scale (NGUI's widget size): two rows of up to six, 110 apart.
	/// The HUD's power-up button opens it; its close button closes it through the HUD.
	/// </summary>
	static UIPowerUpPopUp PowerUpPopUp(Transform parent)
	{
		UIPowerUpPopUp popUp = PopUp<UIPowerUpPopUp>(parent, "PowerUpPopUp");
		Build.Set(popUp, "m_screenBlocker", Blocker(popUp.transform, "ScreenBlocker"));
		Build.Set(Build.Set(popUp, "m_buttonsLocalScale", Vector3.one), "m_spaceBetweenButtons", new Vector2(10, 20));
		Build.Set(popUp, "m_powerUpPanel", Build.Add<UIDraggablePanel>("Panel", popUp.transform, -275, 120, -1));
		UIElement button = Build.Add<UIElement>("PowerUpPopUpButton");
		button.gameObject.AddComponent<BoxCollider>().size = new Vector3(100, 100, 1);
		button.gameObject.AddComponent<UIButton>();
		button.gameObject.AddComponent<UIButtonMessage>().functionName = "UsePowerUp";
		button.Sprite = Build.Add<UISprite>("Sprite", button.transform);
		button.Sprite.transform.localScale = new Vector3(100, 100, 1);
		button.SpriteHighlight = Sprite(button.transform, "powerup_highlight", 0, 0);
		button.Label = Label(button.transform, "Amount", 30, -30);
		button.LabelAux = Label(button.transform, "Cooldown", 0, 0);
		Build.Set(button, "m_disabledColor", Color.gray);
		Engine.MakeAsset(button.gameObject);
		Build.Set(popUp, "m_powerUpPopUpButtonPrefab", button);
		UIHud hud = parent.GetComponentsInChildren<UIHud>(true)[0];
		Button(hud.transform, "PowerUpButton", hud.gameObject, "OnOpenPowerUpPopUp", 250, 140);
		Button(popUp.transform, "CloseButton", hud.gameObject, "ClosePowerUpPopUp", 0, -250);
		return popUp;
	}
}
