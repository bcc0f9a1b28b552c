/*
 * Chooses, queues and displays tutorial pages for the current level.
 * CheckTutorialPagesForCurrentLevel collects the unseen entries for a world and level, and the
 * Check method for each trigger passes matches to TutorialManager to be shown after a delay. Only
 * one tutorial is displayed at a time. InternalShowTutorial queues extra requests, builds page
 * instances from Resources prefabs and hands them to TutorialPage. TweenPositionCloseAtEnd tears
 * them down and starts the next queued entry or closes the screen. Moves-left tutorials wait in a
 * separate list until ShowTutorialWhenLandAction releases them.
 */
using UnityEngine;
using System.Collections.Generic;

public class UITutorial : UIScreen
{
	[System.Serializable]
	public class TutorialPageInfo
	{
		public enum ShowsWhen
		{
			None,
			FirstLevel,
			StartLevel,
			IsNearEnd,
			IsAtXMovesLeft,
			AfterXCombinations
		}

		public string id;

		public string[] prefabsNames;
		public string title;
		public ShowsWhen showsWhen;

		/// <summary>
		/// Matched exactly against the world and level passed to CheckTutorialPagesForCurrentLevel;
		/// left at -1, the entry can still be picked on world 1 level 1 when its trigger is
		/// FirstLevel.
		/// </summary>
		public int world = -1;
		public int level = -1;

		public int isNearEndAmountOfTiles = -1;
		public int isAtAmountMovesLeft = -1;
		public int afterAmountCombinations = -1;
	}

	[System.Serializable]
	public class TutorialPageReference
	{
		public TutorialPageInfo info;
		/// <summary>
		/// Index of the info in tutorialPagesInfo, used for the seen records; distinct from
		/// info.id, the string sent to TutorialManager on close and compared with its pending
		/// coroutine id.
		/// </summary>
		public int id;

		public TutorialPageReference ()
		{
		}

		public TutorialPageReference (TutorialPageInfo info, int id)
		{
			this.info = info;
			this.id = id;
		}
	}

	[SerializeField]
	private List<TutorialPageInfo> tutorialPagesInfo;
	public List<TutorialPageInfo> TutorialPagesInfo
	{
		get { return tutorialPagesInfo; }
	}
	[SerializeField]
	private float pagesSpacing;
	public float PagesSpacing
	{
		get { return pagesSpacing; }
	}

	[SerializeField]
	private GameObject screenBlocker;
	[SerializeField]
	private Transform pagesParent;
	[SerializeField]
	private UILabel titleLabel;
	[SerializeField]
	private UILabel titleOutlineLabel;
	[SerializeField]
	private Transform insideScreen;

	[SerializeField]
	private float tweenDuration;
	[SerializeField]
	private TutorialPage tutorialPage;

	private TutorialPageReference tutorialPageReference;

	private bool showingTutorial;

	private Vector3 initPosition;

	private List<TutorialPageReference> currentLevelTutorialPages = new List<TutorialPageReference>();
	public List<TutorialPageReference> CurrentLevelTutorialPages
	{
		get { return currentLevelTutorialPages; }
	}

	private List<GameObject> inGameTutorialPages = new List<GameObject>();
	public List<GameObject> InGameTutorialPages
	{
		get { return inGameTutorialPages; }
	}

	/// <summary>
	/// Tutorials requested while another was showing, started in request order as each one closes.
	/// </summary>
	private List<TutorialPageReference> waitingTutorialPagesReferences = new List<TutorialPageReference>();
	private List<TutorialPageReference> waitingForLandTileTutorialPagesReferences = new List<TutorialPageReference>();
	public List<TutorialPageReference> WaitingForLandTileTutorialPagesReferences
	{
		get { return waitingForLandTileTutorialPagesReferences; }
	}


	private void Awake ()
	{
		initPosition = transform.localPosition;

		foreach(TutorialPageInfo info in tutorialPagesInfo)
		{
			// Caps the lookahead at five tiles: 8 becomes 5, while -1 stays -1, which makes the
			// near-end walk check no tiles.
			info.isNearEndAmountOfTiles = Mathf.Min(info.isNearEndAmountOfTiles, 5);
		}
	}



	#region Parent Methods
	public override void Open ()
	{
		UIMenuManager.Instance.CloseAllPopUps();

		base.Open();

		StartTweenPosition(insideScreen.localPosition, tweenDuration, UITweener.Method.EaseIn, false);

		screenBlocker.SetActive(true);
	}



	public override bool Close ()
	{
		// Reads the string id of the shown tutorial, so tutorialPageReference must still be set
		// here; CloseTutorial clears it afterwards.
		TutorialManager.Instance.UITutorialHasBeenClosed(tutorialPageReference.info.id);
		StartTweenPosition(initPosition, tweenDuration, UITweener.Method.EaseOut, true);

		screenBlocker.SetActive(false);

		return true;
	}



	protected override void TweenPositionCloseAtEnd ()
	{
		CloseTutorial();
		StageManager.Instance.IsPause = false;
		UIMenuManager.Instance.IsUiAnimation = false;

		// Starting the next queued tutorial instead of calling base.Close keeps the screen up
		// between tutorials.
		if (waitingTutorialPagesReferences != null &&
			waitingTutorialPagesReferences.Count > 0)
		{
			TutorialManager.Instance.StartShowTutorialDelayed(waitingTutorialPagesReferences[0]);
			waitingTutorialPagesReferences.RemoveAt(0);
		}
		else
		{
			base.Close();
		}
	}
	#endregion



	#region Public Methods
	public void ShowTutorial (TutorialPageReference reference)
	{
		InternalShowTutorial(reference);
	}



	/// <summary>
	/// Releases one waiting moves-left tutorial per call, oldest first.
	/// </summary>
	public void ShowTutorialWhenLandAction ()
	{
		if (waitingForLandTileTutorialPagesReferences != null &&
			waitingForLandTileTutorialPagesReferences.Count > 0)
		{
			TutorialManager.Instance.StartShowTutorialDelayed(waitingForLandTileTutorialPagesReferences[0]);
			waitingForLandTileTutorialPagesReferences.RemoveAt(0);
		}
	}



	public void ClearInfo ()
	{
		CloseTutorial();
		waitingTutorialPagesReferences.Clear();
		waitingForLandTileTutorialPagesReferences.Clear();
	}



	public void CheckTutorialPagesForCurrentLevel (int world, int level)
	{
		currentLevelTutorialPages.Clear();

		// The loop index is the id recorded as seen, so reordering tutorialPagesInfo changes which
		// entries count as seen.
		for (int id = 0; id < tutorialPagesInfo.Count; id++)
		{
			if (PlayerDataController.Instance.AlreadySeenTutorial(id))
			{
				continue;
			}
			if (tutorialPagesInfo[id].world == world &&
				tutorialPagesInfo[id].level == level)
			{
				currentLevelTutorialPages.Add(new TutorialPageReference(tutorialPagesInfo[id], id));
			}
			else if (world == 1 &&
				level == 1 &&
				tutorialPagesInfo[id].showsWhen == TutorialPageInfo.ShowsWhen.FirstLevel)
			{
				// Entries with the FirstLevel trigger join on world 1 level 1 regardless of their
				// own world and level fields.
				currentLevelTutorialPages.Add(new TutorialPageReference(tutorialPagesInfo[id], id));
			}
		}
	}



	public void CheckFirstLevelTutorial ()
	{
		TutorialPageReference reference = CheckTutorialOfTypeForCurrentLevel(TutorialPageInfo.ShowsWhen.FirstLevel);
		if (reference == null)
		{
			return;
		}

		// Skips the entry when the delayed-show coroutine is already pending for it, so repeated
		// checks do not schedule it twice.
		if (TutorialManager.Instance.StartedCoroutineToShowTutorial &&
			TutorialManager.Instance.TutorialPageInfoIdForCoroutine == reference.info.id)
		{
			return;
		}

		TutorialManager.Instance.StartShowTutorialDelayed(reference);
	}



	public void CheckStartLevelTutorial ()
	{
		List<TutorialPageReference> references = CheckAllTutorialOfTypeForCurrentLevel(TutorialPageInfo.ShowsWhen.StartLevel);
		if (references == null)
		{
			return;
		}

		// Unlike the other triggers, every StartLevel match is scheduled, not only the first.
		foreach(TutorialPageReference reference in references)
		{
			if (TutorialManager.Instance.StartedCoroutineToShowTutorial &&
			   TutorialManager.Instance.TutorialPageInfoIdForCoroutine == reference.info.id)
			{
				continue;
			}

			TutorialManager.Instance.StartShowTutorialDelayed(reference);
		}
	}



	public void CheckIsNearEndTutorial (Tile tile)
	{
		TutorialPageReference reference = CheckTutorialOfTypeForCurrentLevel(TutorialPageInfo.ShowsWhen.IsNearEnd);
		if (reference == null)
		{
			return;
		}

		if (TutorialManager.Instance.AlreadySeenInThisLevel(reference.id))
		{
			return;
		}

		if (TutorialManager.Instance.StartedCoroutineToShowTutorial &&
			TutorialManager.Instance.TutorialPageInfoIdForCoroutine == reference.info.id)
		{
			return;
		}

		bool endIsClose = false;
		// Walks up to isNearEndAmountOfTiles steps along nextTile, starting after the given tile;
		// e.g. with 3 and the End tile two steps ahead the tutorial is scheduled, while with the
		// End four steps ahead it is not.
		for (int i = 0; i < reference.info.isNearEndAmountOfTiles && !endIsClose; i++)
		{
			tile = tile.nextTile;
			if (tile == null)
			{
				break;
			}

			if (tile.m_type == Tile.TileType.End)
			{
				endIsClose = true;
			}
		}

		if (!endIsClose)
		{
			return;
		}

		TutorialManager.Instance.StartShowTutorialDelayed(reference);
	}



	public void CheckIsAtXMovesLeftTutorial (int movesLeft)
	{
		TutorialPageReference reference = CheckTutorialOfTypeForCurrentLevel(TutorialPageInfo.ShowsWhen.IsAtXMovesLeft);
		if (reference == null)
		{
			return;
		}

		if (TutorialManager.Instance.AlreadySeenInThisLevel(reference.id))
		{
			return;
		}

		if (TutorialManager.Instance.StartedCoroutineToShowTutorial &&
			TutorialManager.Instance.TutorialPageInfoIdForCoroutine == reference.info.id)
		{
			return;
		}

		// Needs an exact match, and the tutorial is not shown at once but waits in the land-tile
		// list for ShowTutorialWhenLandAction.
		if (reference.info.isAtAmountMovesLeft != movesLeft)
		{
			return;
		}

		waitingForLandTileTutorialPagesReferences.Add(reference);
	}



	public void CheckAfterXCombinationsTutorial (int combinations)
	{
		TutorialPageReference reference = CheckTutorialOfTypeForCurrentLevel(TutorialPageInfo.ShowsWhen.AfterXCombinations);
		if (reference == null)
		{
			return;
		}

		if (TutorialManager.Instance.AlreadySeenInThisLevel(reference.id))
		{
			return;
		}

		if (TutorialManager.Instance.StartedCoroutineToShowTutorial &&
			TutorialManager.Instance.TutorialPageInfoIdForCoroutine == reference.info.id)
		{
			return;
		}

		// Shows once the count reaches the threshold: with 5 required, 4 combinations return here,
		// and 5 or more schedule it.
		if (reference.info.afterAmountCombinations > combinations)
		{
			return;
		}

		TutorialManager.Instance.StartShowTutorialDelayed(reference);
	}
	#endregion



	#region Private Methods
	private void InternalShowTutorial (TutorialPageReference reference)
	{
		// A request made while one is showing is queued and started from TweenPositionCloseAtEnd.
		if (showingTutorial)
		{
			waitingTutorialPagesReferences.Add(reference);
			return;
		}

		tutorialPageReference = reference;
		showingTutorial = true;

		titleLabel.text = Localization.Localize(reference.info.title);
		titleOutlineLabel.text = titleLabel.text;

		// Each instance sits at its prefab's local position shifted right by pagesSpacing per
		// index, so page i is i spacings to the right, matching the steps TutorialPage moves by.
		for (int i = 0; i < reference.info.prefabsNames.Length; i++)
		{
			Object pageObject = LoadTutorialPage(reference.info.prefabsNames[i]);
			if (pageObject == null)
			{
				// Stops at the first prefab that fails to load, before Open, before pausing and
				// before the tutorial is recorded as seen.
				return;
			}
			GameObject page = GameObject.Instantiate(pageObject) as GameObject;
			page.transform.parent = pagesParent;
			page.transform.localScale = Vector3.one;
			page.transform.localPosition = (pageObject as GameObject).transform.localPosition +
				(Vector3.right * pagesSpacing * i);

			inGameTutorialPages.Add(page);
		}

		Open();
		StageManager.Instance.IsPause = true;
		PlayerDataController.Instance.SetSeenTutorial(reference.id);
		// Must come after the instances are added, because it counts them and averages their
		// positions to size the swipe area.
		tutorialPage.SetInitialProperties();
	}



	private void CloseTutorial ()
	{
		tutorialPageReference = null;
		showingTutorial = false;
		foreach(GameObject page in inGameTutorialPages)
		{
			GameObject.Destroy(page);
		}
		inGameTutorialPages.Clear();
		// Unloading after the instances are destroyed lets assets that nothing references any more
		// be released.
		UnloadTutorialPages();
	}



	private TutorialPageReference CheckTutorialOfTypeForCurrentLevel (TutorialPageInfo.ShowsWhen showsWhen)
	{
		if (currentLevelTutorialPages == null || currentLevelTutorialPages.Count <= 0)
		{
			return null;
		}

		// Returns the first entry with the given trigger, or null when the list is empty or
		// nothing matches.
		TutorialPageReference infoChecked = null;
		for (int i = 0; i < currentLevelTutorialPages.Count; i++)
		{
			if (currentLevelTutorialPages[i].info.showsWhen == showsWhen)
			{
				infoChecked = currentLevelTutorialPages[i];
				break;
			}
		}

		return infoChecked;
	}



	private List<TutorialPageReference> CheckAllTutorialOfTypeForCurrentLevel (TutorialPageInfo.ShowsWhen showsWhen)
	{
		if (currentLevelTutorialPages == null || currentLevelTutorialPages.Count <= 0)
		{
			return null;
		}

		// Unlike the single version, a non-empty list with no matches gives an empty list rather
		// than null.
		List<TutorialPageReference> infosChecked = new List<TutorialPageReference>();
		for (int i = 0; i < currentLevelTutorialPages.Count; i++)
		{
			if (currentLevelTutorialPages[i].info.showsWhen == showsWhen)
			{
				infosChecked.Add(currentLevelTutorialPages[i]);
			}
		}

		return infosChecked;
	}


	private Object LoadTutorialPage (string prefabName)
	{
		// Prefabs are looked up by name under a TutorialPages folder of a Resources directory.
		return Resources.Load("TutorialPages/" + prefabName);
	}



	private void UnloadTutorialPages ()
	{
		Resources.UnloadUnusedAssets();
	}
	#endregion
}
