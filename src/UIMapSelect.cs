/*
 * Runs the world-selection screen. It lines up the UIMapScreen maps, slides between them with
 * position tweens, zooms into one map and shows the player's lives, coins, level and XP.
 * m_selected indexes m_mapObjects: the selected map sits at m_centerRef and the others are parked
 * at m_leftRef or m_rightRef. ChangeMaps starts two tweens and turns off map selection in
 * UIMenuManager, and a finish callback named by string turns it back on. ApplyZoom switches each
 * map between swiping and dragging and shows friend markers while zoomed in. Open refreshes all
 * data, can step to the player's current world, and restores the zoom state.
 */
using UnityEngine;

public class UIMapSelect : UIScreen
{
	/// <summary>
	/// Open reads this flag once and resets it to false, so a focus request applies to a single
	/// opening.
	/// </summary>
	public bool FocusOnCurrentWorld {
		get{
			return m_focusOnCurrentWorld;
		}
		set{
			m_focusOnCurrentWorld = value;
		}
	}
	[SerializeField]
	private UIMapScreen[] m_mapObjects;

	[SerializeField]
	private Transform m_centerRef;
	public Transform CenterRef{get{return m_centerRef;}}
	[SerializeField]
	private Transform m_leftRef;
	public Transform LeftRef{get{return m_leftRef;}}
	[SerializeField]
	private Transform m_rightRef;
	public Transform RightRef{get{return m_rightRef;}}
	
	[SerializeField]
	private GameObject m_panelMap;
	[SerializeField]
	private UIButton mArrowLeft;
	[SerializeField]
	private UIButton mArrowRight;
	
	[SerializeField]
	private float m_tweenDuration = 0.5f;
	/// <summary>
	/// Not serialized, so it cannot be changed per scene in the inspector.
	/// </summary>
	private float m_zoomDuration = 1.0f;
	/// <summary>
	/// Scale for zoomed-in maps. m_initMapsScale, captured in Awake, is the zoomed-out scale.
	/// </summary>
	private Vector3 m_targetMapsScale = new Vector3(1f, 1f, 1f);


	[SerializeField]
	private UILabel m_coinsLabel;
	[SerializeField]
	private UILabel m_playerLevel;
	[SerializeField]
	private UIFilledSprite m_xpBar;

	[SerializeField]
	private UILives m_uiLives;

	[SerializeField]
	private GameObject m_bottom;

	[SerializeField]
	private UISprite m_zoomSprite;

	[SerializeField]
	private UISprite m_soundSprite;


	private int m_selected;
	
	public int SelectedMap
	{
		get{
			return m_selected;
		}
	}

	private bool m_focusOnCurrentWorld = false;
	private bool m_zoom = false;
	public bool Zoom {
		get {
			return m_zoom;
		}
	}
	private Vector3 m_initMapsScale;
	private int m_lastSelectedMap;

	/// <summary>
	/// True from the start of a slide until its finish callback. While it is set, ApplyZoom does
	/// nothing.
	/// </summary>
	private bool m_changingMap;

	private void Awake() {
		// Only the first map's scale is read. Every map is later reset to this value, so it serves
		// as the unzoomed scale for all of them.
		if(m_mapObjects != null && m_mapObjects.Length > 0) {
			m_initMapsScale = m_mapObjects[0].transform.localScale;
		}
	}
	
	private void Start()
	{
		// These handlers are removed again in OnDestroy. The null check there covers a controller
		// destroyed first.
		PlayerDataController.Instance.OnChangeLives += OnChangeLives;
		PlayerDataController.Instance.OnChangeExperience += OnChangeExperience;
		PlayerDataController.Instance.OnChangeLevel += OnChangeLevel;
		PlayerDataController.Instance.OnChangeCoins += OnChangeCoins;
	}

	private void OnDestroy() {
		if (PlayerDataController.Instance != null) {
			PlayerDataController.Instance.OnChangeLives -= OnChangeLives;
			PlayerDataController.Instance.OnChangeExperience -= OnChangeExperience;
			PlayerDataController.Instance.OnChangeLevel -= OnChangeLevel;
			PlayerDataController.Instance.OnChangeCoins -= OnChangeCoins;
		}
	}

	
	public void SwipeMaps(bool p_right)
	{
		ChangeMaps(p_right);
	}
	
	private void SetDataValues()
	{
		// Pushes the current values through the same handlers the change events use, then
		// refreshes the arrows and every map's tiles.
		OnChangeExperience(PlayerDataController.Instance.CurrentXp);
		OnChangeLevel(PlayerDataController.Instance.PlayerLevel);
		OnChangeLives(PlayerDataController.Instance.CurrentLives);
		OnChangeCoins(PlayerDataController.Instance.Coins);
		UpdateButtonsState();
		UpdateMaps();
	}

	private void ActiveArrows(bool p_active) {
		mArrowLeft.gameObject.SetActiveRecursively(p_active);
		mArrowRight.gameObject.SetActiveRecursively(p_active);
	}
	
	private void UpdateMaps()
	{
		int l_totalMaps = m_mapObjects.Length;
		
		for (int i = 0; i < l_totalMaps; i++)
		{
			var l_mapObject = m_mapObjects[i];
			// Passes the zero-based index, which updateMapData converts to a world number.
			l_mapObject.updateMapData(i, PlayerDataController.Instance);
		}
		
	}

	
	private void UpdateButtonsState()
	{
		int l_mapsCount = m_mapObjects.Length;
		// With 3 maps, m_selected 0 enables only the right arrow, and m_selected 2 enables only
		// the left one.
		mArrowLeft.isEnabled = m_selected>0;
		mArrowRight.isEnabled = m_selected < l_mapsCount - 1;
	}
	
	private void ChangeMaps(bool p_toRight)
	{
		var l_currentMap = m_mapObjects[m_selected].gameObject;
		var l_currentPosition = l_currentMap.transform.position;
		// The target keeps the outgoing map's y and z, and only x is replaced.
		var l_newTargetPosition = l_currentMap.transform.localPosition;

		if (p_toRight)
		{
			// At an edge the method returns before any state changes, so selection stays enabled.
			if (m_selected == m_mapObjects.Length - 1)
			{
				return;// is the last one
			}


			m_changingMap = true;
			UIMenuManager.Instance.MapSelectEnable = false;
			
			// Moving right sends the current map out to the left ref and brings the next map from
			// its parked spot to the centre x.
			l_newTargetPosition.x = m_leftRef.localPosition.x;
			TweenPosition l_tweenPos = TweenPosition.Begin(l_currentMap.gameObject, m_tweenDuration, l_newTargetPosition);
			l_tweenPos.method = UITweener.Method.EaseIn;

			// Stored so the finish callback can snap the outgoing map to its parking spot.
			m_lastSelectedMap = m_selected;
			m_selected++;

			var l_nextMap = m_mapObjects[m_selected].gameObject;

			l_newTargetPosition = l_nextMap.transform.localPosition;
			l_newTargetPosition.x = m_centerRef.localPosition.x;
			l_tweenPos = TweenPosition.Begin(l_nextMap.gameObject, m_tweenDuration, l_newTargetPosition);
			l_tweenPos.method = UITweener.Method.EaseOut;
			l_tweenPos.eventReceiver = gameObject;
			// The callback is named by string, so renaming RightChangeMapFinished or
			// LeftChangeMapFinished stops selection from being re-enabled.
			l_tweenPos.callWhenFinished = "RightChangeMapFinished";
		}
		else
		{
			if (m_selected == 0)
			{
				return;// is the first one
			}

			m_changingMap = true;
			UIMenuManager.Instance.MapSelectEnable = false;
			
			// Moving left mirrors the right-hand case: the current map goes to the right ref and
			// the previous map comes to the centre.
			l_newTargetPosition.x = m_rightRef.localPosition.x;
			TweenPosition l_tweenPos = TweenPosition.Begin(l_currentMap.gameObject, m_tweenDuration, l_newTargetPosition);
			l_tweenPos.method = UITweener.Method.EaseIn;

			m_lastSelectedMap = m_selected;
			m_selected--;

			var l_nextMap = m_mapObjects[m_selected].gameObject;

			l_newTargetPosition = l_nextMap.transform.localPosition;
			l_newTargetPosition.x = m_centerRef.localPosition.x;
			l_tweenPos = TweenPosition.Begin(l_nextMap.gameObject, m_tweenDuration, l_newTargetPosition);
			l_tweenPos.method = UITweener.Method.EaseOut;
			l_tweenPos.eventReceiver = gameObject;
			l_tweenPos.callWhenFinished = "LeftChangeMapFinished";
		}	
		// Arrow states update right away and do not wait for the tween to finish.
		UpdateButtonsState();
	}
	
	private void RightChangeMapFinished()
	{
		m_changingMap = false;
		// The tween is turned off before the snap so it cannot keep moving the map after it is
		// placed at the left ref's world position.
		m_mapObjects[m_lastSelectedMap].GetComponent<TweenPosition>().enabled = false;
		m_mapObjects[m_lastSelectedMap].transform.position = m_leftRef.position;
		EnableMapSelection();
	}
	
	private void LeftChangeMapFinished()
	{
		m_changingMap = false;
		m_mapObjects[m_lastSelectedMap].GetComponent<TweenPosition>().enabled = false;
		m_mapObjects[m_lastSelectedMap].transform.position = m_rightRef.position;
		EnableMapSelection();
	}
	
	private void EnableMapSelection()
	{
		UIMenuManager.Instance.MapSelectEnable = true;
	}

	private void ApplyZoom() {
		// Zoom is refused during a slide so that the scale and position tweens cannot conflict
		// with the slide tweens.
		if (m_changingMap) return;

		GameObject selectedMap;
		if (m_zoom) { // Zoom Out

			m_zoom = false;
			foreach (UIMapScreen map in m_mapObjects)
			{
				// When zoomed out, maps can be swiped but not dragged. Zooming in reverses both
				// settings.
				map.GetComponent<SwipeWorlds>().enabled = true;
				map.GetComponent<DragObject>().enabled = false;
			}
			m_zoomSprite.spriteName = "bt_zoom_out";

			selectedMap = m_mapObjects[SelectedMap].gameObject;
			TweenScale tweenScale = TweenScale.Begin(selectedMap, m_zoomDuration, m_initMapsScale);
			tweenScale.method = UITweener.Method.EaseInOut;
			tweenScale.eventReceiver = gameObject;
			// The arrows come back only when the scale tween ends, through FinishZoomOut.
			tweenScale.callWhenFinished = "FinishZoomOut";

			TweenPosition tweenPosition = TweenPosition.Begin(selectedMap, m_zoomDuration, m_centerRef.localPosition);
			tweenPosition.method = UITweener.Method.EaseIn;

			// Maps other than the selected one are rescaled instantly, without a tween.
			foreach (UIMapScreen map in m_mapObjects)
			{
				if (map.gameObject != selectedMap) {
					map.transform.localScale = m_initMapsScale;
				}
			}

			m_mapObjects[SelectedMap].HideFacebookFriends();

		} else { // Zoom In

			m_zoom = true;
			foreach (UIMapScreen map in m_mapObjects) {
				map.GetComponent<SwipeWorlds>().enabled = false;
				map.GetComponent<DragObject>().enabled = true;
			}
			m_zoomSprite.spriteName = "bt_zoom_in";

			selectedMap = m_mapObjects[SelectedMap].gameObject;
			Vector3 newSelectedMapPosition = Vector3.zero;

			// SelectedMap+1 is the world number. On another world the map moves to its stored
			// CenteredTilesPosition. On the current world it centres on the active tile: with the
			// centre at (0,0,0) and the tile at (100,-50,0), the target is (-200,100,0).
			if (PlayerDataController.Instance.CurrentWorld != SelectedMap+1) {
				newSelectedMapPosition = m_mapObjects[SelectedMap].CenteredTilesPosition;
			} else {
				newSelectedMapPosition = m_centerRef.localPosition - m_mapObjects[SelectedMap].ActualTile.transform.localPosition * 2f;
			}

			TweenScale tweenScale = TweenScale.Begin(selectedMap, m_zoomDuration, m_targetMapsScale);
			tweenScale.method = UITweener.Method.EaseInOut;

			TweenPosition tweenPosition = TweenPosition.Begin(selectedMap, m_zoomDuration, newSelectedMapPosition);
			tweenPosition.method = UITweener.Method.EaseIn;

			foreach (UIMapScreen map in m_mapObjects) {
				if (map.gameObject != selectedMap) {
					map.transform.localScale = m_targetMapsScale;
				}
			}

			// Passes the one-based world number, which ShowFacebookFriends compares with each
			// friend's m_world.
			m_mapObjects[SelectedMap].ShowFacebookFriends(SelectedMap+1);

			// The arrows stay hidden while zoomed in.
			ActiveArrows(false);
		}
	}
	
	private void FinishZoomOut()
	{
		ActiveArrows(true);
	}
	
	
	// Methods for changing UI based on PlayerDataController events
	private void OnChangeLives(int p_currentLives)
	{
		m_uiLives.SetLives(p_currentLives, true);
	}
	
	private void OnChangeExperience(float p_xp)
	{
		m_xpBar.fillAmount = PlayerDataController.Instance.GetXpToNextLevelPercent();
	}
	
	private void OnChangeLevel(int p_level)
	{
		// The localized text is expected to contain "#value", which is replaced by the level. If
		// the marker is missing, the text is left unchanged.
		m_playerLevel.text = Localization.Localize("Level");
		m_playerLevel.text = m_playerLevel.text.Replace("#value", p_level.ToString());
	}

	private void OnChangeCoins(int p_coins)
	{
		m_coinsLabel.text = p_coins.ToString();
	}

	public override void Open()
	{
		base.Open();

		SoundMusicManager.Play("Theme");
		m_zoomSprite.spriteName = "bt_zoom_out";

		m_panelMap.SetActiveRecursively(true);

		SetDataValues();
		if(m_focusOnCurrentWorld)
		{
			m_focusOnCurrentWorld = false;
			
			if(m_selected < PlayerDataController.Instance.CurrentWorld-1)
			{
				// The selected map is snapped to the centre and scales are reset, so the stepping
				// below starts from the normal layout.
				m_mapObjects[m_selected].transform.position = m_centerRef.position;
				foreach (UIMapScreen map in m_mapObjects) {
					map.transform.localScale = m_initMapsScale;
				}

				// Number of slides needed. With m_selected 0 and CurrentWorld 3 this is 2, so
				// ChangeMaps(true) runs twice and m_selected ends at 2. All of these tweens start
				// in the same frame.
				int howMuchWorlds = PlayerDataController.Instance.CurrentWorld - 1 - m_selected;

				for (int i = 0; i < howMuchWorlds; i++)
				{
					ChangeMaps(true);
				}

				// Selection is turned back on immediately instead of waiting for the finish
				// callbacks.
				EnableMapSelection();
			}
				
			else if(m_selected > PlayerDataController.Instance.CurrentWorld-1)
			{
				m_mapObjects[m_selected].transform.position = m_centerRef.position;
				foreach (UIMapScreen map in m_mapObjects) {
					map.transform.localScale = m_initMapsScale;
				}

				int howMuchWorlds = m_selected - (PlayerDataController.Instance.CurrentWorld - 1);

				for (int i = 0; i < howMuchWorlds; i++)
				{
					ChangeMaps(false);
				}

				EnableMapSelection();
			}
		}


		// Every map goes back to swipe mode before the zoom state is restored.
		foreach (UIMapScreen map in m_mapObjects) {
			map.GetComponent<SwipeWorlds>().enabled = true;
			map.GetComponent<DragObject>().enabled = false;
		}
		if (m_zoom) {
			// Clearing m_zoom makes ApplyZoom take its zoom-in branch, so a map left zoomed is
			// zoomed back in. If a focus slide has just started, m_changingMap makes ApplyZoom
			// return and the screen stays zoomed out.
			m_zoom = false;
			ApplyZoom();
		}
	}
	
	public override void Hide()
	{
		// Hide and Close both turn off the map panel before the base screen logic runs.
		m_panelMap.SetActiveRecursively(false);
		base.Hide();
	}

	public override bool Close()
	{
		m_panelMap.SetActiveRecursively(false);
		return base.Close();
	}


	
	private void Sound()
	{
		SoundFXManager.ToggleOnOff();
		SoundMusicManager.ToggleOnOff();

		// Both sound managers are toggled, but the icon follows only the effects state.
		if (SoundFXManager.IsOn())
		{
			m_soundSprite.spriteName = "icon_sound_on";
		}
		else
		{
			m_soundSprite.spriteName = "icon_sound_off";
		}
	}
	
	private void OpenUiAvatar()
	{
		// These buttons do nothing while UIMenuManager reports a UI animation in progress.
		if (!UIMenuManager.Instance.IsUiAnimation)
		{
			UIMenuManager.Instance.OnUiAvatar();					
		}
	}

	private void OpenUiShop()
	{
		if (!UIMenuManager.Instance.IsUiAnimation)
		{
			UIMenuManager.Instance.OnShop();					
		}
	}

	private void OpenUIShopLives()
	{
		if (!UIMenuManager.Instance.IsUiAnimation)
		{
			UIMenuManager.Instance.OnShopLivesTab();
		}
	}
	
	private void OpenUIShopCoins()
	{
		if (!UIMenuManager.Instance.IsUiAnimation)
		{
			UIMenuManager.Instance.OnShopCoinsTab();
		}
	}
	
	private void ArrowRight() {
		ChangeMaps(true);
	}

	private void ArrowLeft(){
		ChangeMaps(false);
	}

	private void ZoomMap()
	{
		ApplyZoom();
	}
}
