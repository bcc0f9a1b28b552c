/*
 * Decides when tutorial pages are shown, driven by level events. On each level start it clears
 * per-level state, asks the tutorial UI which pages apply to the current world and stage, and
 * subscribes to board and grid events. On level end it removes the same handlers. Stone
 * explosions, move updates and avatar tile events are passed to the tutorial UI's checks, and
 * explosions are counted as combinations. A page can be shown later through a coroutine that waits
 * for busy game states to end and then records the page as seen in this level.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class TutorialManager : MonoBehaviour {
	/// <summary>
	/// Found with FindObjectOfType on first access and cached; it stays null if no TutorialManager
	/// exists in the scene.
	/// </summary>
	private static TutorialManager instance;
	[SerializeField]
	private UITutorial uiTutorial;
	[SerializeField]
	private UIHud uiHud;
	[SerializeField]
	private UIPreMatch uiPreMatch;
	
	/// <summary>
	/// Count of stone explosion events in this level; it is reset on level start and passed to the
	/// after-X-combinations check.
	/// </summary>
	private int combinations = 0;
	/// <summary>
	/// Reference ids of pages shown in this level; the delayed coroutine adds to it and each level
	/// start clears it.
	/// </summary>
	private List<int> tutorialSeenInThisLevel = new List<int>();
	
	/// <summary>
	/// True from StartShowTutorialDelayed until the coroutine shows the page; together with the id
	/// field below it tells callers which page is pending.
	/// </summary>
	private bool startedCoroutineToShowTutorial;
	private string tutorialPageInfoIdForCoroutine;

	public static TutorialManager Instance{
		get{
			if(instance == null){ instance = FindObjectOfType<TutorialManager>(); }
			return instance;
		}
	}
	
	public bool StartedCoroutineToShowTutorial{
		get{ return startedCoroutineToShowTutorial; }
	}
	
	public string TutorialPageInfoIdForCoroutine{
		get{ return tutorialPageInfoIdForCoroutine; }
	}
	
	public bool HaveTutorialsWaitingForLandTile{
		get{ return uiTutorial.WaitingForLandTileTutorialPagesReferences.Count > 0; }
	}
	
	/// <summary>
	/// Subscribed in Start and removed in OnDestroy, so the level handlers run only while this
	/// component exists.
	/// </summary>
	void Start () {
		NewFlowController.Instance.OnStartLevel += HandleOnStartLevel;
		NewFlowController.Instance.OnEndLevel += HandleOnEndLevel;
	}
	
	void OnDestroy(){
		NewFlowController.Instance.OnStartLevel -= HandleOnStartLevel;
		NewFlowController.Instance.OnEndLevel -= HandleOnEndLevel;
	}
	
	public int TutorialsAmount(){
		return uiTutorial.TutorialPagesInfo.Count;
	}
	
	/// <summary>
	/// Called when a tutorial page closes; only the id "005" triggers an extra rule.
	/// </summary>
	public void UITutorialHasBeenClosed(string id){
		if(id == "005"){
			SpecificRuleTo_World_1_Level_3();		
		}
	}
	
	/// <summary>
	/// The pending flag and page info id are set before the coroutine starts. The coroutine is
	/// started by its string name.
	/// </summary>
	public void StartShowTutorialDelayed(UITutorial.TutorialPageReference reference){
		startedCoroutineToShowTutorial = true;
		tutorialPageInfoIdForCoroutine = reference.info.id;
		StartCoroutine("ShowTutorialDelayed", reference);
	}
	
	public bool AlreadySeenInThisLevel(int id){
		return tutorialSeenInThisLevel.Contains(id);
	}
	
	void SpecificRuleAtStartLevelTo_World_1_Level_2(){
		if(StageManager.Instance.CurrentWorld == 1 && 
			StageManager.Instance.CurrentStage == 2){
			// SetHealth gets a negative value equal to a quarter of current health, truncated;
			// health 10 gives -(int)2.5 = -2.
			PlayerDataController.Instance.SetHealth(-(int)(PlayerDataController.Instance.CurrentCharacterHealth * 0.25f));
		}
	}
	
	void SpecificRuleTo_World_1_Level_3(){
		UIMenuManager.Instance.OpenPowerUpPopUp(new List<PowerUpType>{ PowerUpType.FreeMove });
	}
	
	#region CORROTINES
	/// <summary>
	/// Waits to the end of the frame, then checks conditions in order: stone blowing every half
	/// second, then bonus animation, roulette animation and the pre-match screen every frame. An
	/// earlier condition is not checked again once its loop has passed.
	/// </summary>
	IEnumerator ShowTutorialDelayed(UITutorial.TutorialPageReference reference) {
        yield return new WaitForEndOfFrame();
		while(StageManager.Instance.IsBlowingStones){
			yield return new WaitForSeconds(.5f);
		}
		while(uiHud.ShowingBonusAnimation){ yield return null; }
		while(uiHud.ShowingRouletteAnimation){ yield return null; }
		while(uiPreMatch.gameObject.activeInHierarchy){ yield return null; }
		// The id is recorded before the page shows, so AlreadySeenInThisLevel reports it at once.
		tutorialSeenInThisLevel.Add(reference.id);
		uiTutorial.ShowTutorial(reference);
		startedCoroutineToShowTutorial = false;
		tutorialPageInfoIdForCoroutine = null;
	}
	#endregion
	
	#region EVENTS
	/// <summary>
	/// Seen ids are cleared and this level's pages are loaded before the early return and before
	/// any event subscription.
	/// </summary>
	void HandleOnStartLevel(){
		tutorialSeenInThisLevel.Clear();
		uiTutorial.CheckTutorialPagesForCurrentLevel(StageManager.Instance.CurrentWorld, StageManager.Instance.CurrentStage);
		if(uiTutorial.CurrentLevelTutorialPages == null || uiTutorial.CurrentLevelTutorialPages.Count < 0) return;
		combinations = 0;
		uiTutorial.ClearInfo();
		// Avatar tile events exist only on GameBoardNormal boards; other boards get only the grid
		// events.
		if((StageManager.Instance.GameBoard as GameBoardNormal) != null){ 
			(StageManager.Instance.GameBoard as GameBoardNormal).OnAvatarPassingTile += HandleOnAvatarPassingTile; 
			(StageManager.Instance.GameBoard as GameBoardNormal).OnAvatarLandTile += HandleOnAvatarLandTile;
		}
		StageManager.Instance.GameGrid.OnUpdateLimitedMoves += HandleOnUpdateLimitedMoves;
		StageManager.Instance.GameGrid.OnExplodeStones += HandleOnExplodeStones;
		
		// These checks run after ClearInfo and the subscriptions, so they see the new level's
		// state.
		uiTutorial.CheckFirstLevelTutorial();
		uiTutorial.CheckStartLevelTutorial();
		
		SpecificRuleAtStartLevelTo_World_1_Level_2();
	}
	
	void HandleOnEndLevel (int world, int level, bool win, NewFlowController.LoseGameReason loseGameReason)
	{
		// Uses the same guard as level start, so unsubscribing matches the subscriptions made
		// there.
		if(uiTutorial.CurrentLevelTutorialPages == null || uiTutorial.CurrentLevelTutorialPages.Count < 0) return;
		
		if((StageManager.Instance.GameBoard as GameBoardNormal) != null){ 
			(StageManager.Instance.GameBoard as GameBoardNormal).OnAvatarPassingTile -= HandleOnAvatarPassingTile; 
			(StageManager.Instance.GameBoard as GameBoardNormal).OnAvatarLandTile -= HandleOnAvatarLandTile;
		}
		StageManager.Instance.GameGrid.OnUpdateLimitedMoves -= HandleOnUpdateLimitedMoves;
		StageManager.Instance.GameGrid.OnExplodeStones -= HandleOnExplodeStones;
	}
	
	void HandleOnExplodeStones (GameGrid.ExplodeStonesEventArgs obj)
	{
		// Each explosion event counts as one combination; the third event in a level calls the
		// check with 3.
		combinations++;
		uiTutorial.CheckAfterXCombinationsTutorial(combinations);
	}
	
	void HandleOnUpdateLimitedMoves(int movesLeft){
		uiTutorial.CheckIsAtXMovesLeftTutorial(movesLeft);
	}
	
	void HandleOnAvatarPassingTile (Tile tile)
	{
		uiTutorial.CheckIsNearEndTutorial(tile);
	}
	
	void HandleOnAvatarLandTile (Tile tile)
	{
		uiTutorial.ShowTutorialWhenLandAction();
	}
	
	#endregion
}
