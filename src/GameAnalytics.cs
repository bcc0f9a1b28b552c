/*
 * Turns level, player-data, in-app purchase and store events into named analytics events, keeping
 * counters and per-level and per-world flags so some events fire only once. Awake loads the saved
 * state, or stamps the first launch time when there is none. Start subscribes to the events, and
 * pause or quit writes the state back to GameAnalytics.xml. The levelInfos list is filled at level
 * start and later decides which level counts as the highest played in purchase events. Levels are
 * labelled world_level, or None when no level applies.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class GameAnalytics : Analytics {
	/// <summary>
	/// UTC time of the first launch without a save, used to bucket level-ups by whole days since
	/// then.
	/// </summary>
	private DateTime firstLaunchDate;
	/// <summary>
	/// Running totals restored by Load and written by Save; each one picks the First, Second or
	/// Other variant of its purchase event.
	/// </summary>
	private int iapCount;
	private int powerUpPurchaseCount;
	private int lifesPurchaseCount;
	/// <summary>
	/// How many times lives have dropped to zero; only the first six are reported.
	/// </summary>
	private int noMoreLivesCount;
	/// <summary>
	/// One entry per world and level pair started at least once; hasFinished marks that its first
	/// non-quit end was reported.
	/// </summary>
	private List<LevelInfo> levelInfos = new List<LevelInfo>();
	/// <summary>
	/// One entry per world started at least once; hasFinished marks that its finish event was sent.
	/// </summary>
	private List<WorldInfo> worldInfos = new List<WorldInfo>();

	/// <summary>
	/// Loading in Awake restores the counters before Start subscribes, so no event is handled with
	/// reset state.
	/// </summary>
	void Awake() {
		Load();
	}

	void Start() {
		NewFlowController.Instance.OnStartLevel += HandleOnStartLevel;
		NewFlowController.Instance.OnEndLevel += HandleOnEndLevel;
		PlayerDataController.Instance.OnChangeLevel += HandleOnChangeLevel;
		PlayerDataController.Instance.OnChangeLives += HandleOnChangeLives;
		InAppPurchase.OnPurchaseCompleted += HandleOnPurchaseCompleted;
		Store.OnItemBought += HandleOnItemBought;
	}

	void OnApplicationQuit() {
		Save();
	}

	void OnApplicationPause(bool paused) {
		if(paused)
			Save();
	}

	private void HandleOnStartLevel() {
		HandleFirstStartOfALevel();
		HandleWorldStarted();
	}

	/// <summary>
	/// All three checks run on every level end, each applying its own filters on quit, win and
	/// level.
	/// </summary>
	private void HandleOnEndLevel(int worldId, int levelId, bool win, NewFlowController.LoseGameReason loseGameReason) {
		HandleFirstEndOfAlevel(worldId, levelId, win, loseGameReason);
		HandleWorldFinished(worldId, levelId, win, loseGameReason);
		HandleLoseLevel(worldId, levelId, win, loseGameReason);
	}

	private void HandleOnChangeLevel(int newLevel) {
		// Whole days since first launch, rounded down: 15.7 days gives 15, which lands in the
		// (11-20) bucket.
		var daysSinceFirstLaunch = Mathf.FloorToInt((float)(DateTime.UtcNow - firstLaunchDate).TotalDays);
		// Each value is an inclusive upper bound; the infinite last bound means FindGroup finds a
		// bucket for any larger day count.
		var groups = new Dictionary<string, float> {
			{ "(0-10)", 10f },
			{ "(11-20)", 20f },
			{ "(21-50)", 50f },
			{ "(51-100)", 100f },
			{ "(101-200)", 200f },
			{ "(200+)", float.PositiveInfinity },
		};
		var group = AnalyticsUtils.FindGroup(groups, daysSinceFirstLaunch);

		// The ranges overlap: reaching level 2 sends both the 1-and-2 and the 2-and-3 events, and
		// reaching level 3 sends the 2-and-3 event again.
		if(newLevel == 1 || newLevel == 2)
			NewEvent("Player Level Up - Level 1 and 2", group);

		if(newLevel == 2 || newLevel == 3)
			NewEvent("Player Level Up - Level 2 and 3", group);

		if(newLevel == 4 || newLevel == 5)
			NewEvent("Player Level Up - Level 4 and 5", group);
	}

	private void HandleOnChangeLives(int newLives) {
		// Only a drop to zero or below counts as running out of lives.
		if(newLives > 0)
			return;

		noMoreLivesCount++;

		var ordinals = new Dictionary<int, string> {
			{ 1, "First" },
			{ 2, "Second" },
			{ 3, "Third" },
			{ 4, "Fourth" },
			{ 5, "Fifth" },
			{ 6, "Sixth" },
		};

		// Past the sixth time nothing is sent, though the counter keeps growing.
		if(!ordinals.ContainsKey(noMoreLivesCount))
			return;

		var eventName = "The Player Has Lost All Their Lifes: For The " + ordinals[noMoreLivesCount] + " Time";
		// The level where lives ran out is taken from the last map and stage selected in the flow
		// controller.
		var levelName = GetLevelName(NewFlowController.Instance.LastSelectedMapId, NewFlowController.Instance.LastSelectedStageId);
		NewEvent(eventName, levelName);
	}

	private void HandleOnPurchaseCompleted(InAppItem inAppItem) {
		// Builds a lower-case label from the localized description of the purchased item, with
		// #value replaced by the amount when the item is consumable.
		var description = Localization.Localize(inAppItem.Parent.Description);
		var consumableItem = inAppItem.Parent as ConsumableItem;
		if(consumableItem)
			description = description.Replace("#value", consumableItem.Amount.ToString());
		description = description.ToLower();

		HandleIAPPurchaseCount(inAppItem, description);
		HandleIAPPurchaseByHighestLevelPlayed(inAppItem, description);
	}

	private void HandleOnItemBought(Item item) {
		HandlePowerUpPurchase(item);
		HandleLifesPurchase(item);
	}

	private void HandleFirstStartOfALevel() {
		var worldId = NewFlowController.Instance.LastSelectedMapId;
		var levelId = NewFlowController.Instance.LastSelectedStageId;

		// Only the first start of each world and level pair sends an event; the pair is remembered
		// and saved with the rest of the state.
		if(levelInfos.Exists(levelInfo => levelInfo.worldId == worldId && levelInfo.levelId == levelId))
			return;

		levelInfos.Add(new LevelInfo { worldId = worldId, levelId = levelId });
		NewEvent("First Start Of A Level", GetLevelName(worldId, levelId));
	}

	private void HandleFirstEndOfAlevel(int worldId, int levelId, bool win, NewFlowController.LoseGameReason loseGameReason) {
		// Quitting does not count as ending a level.
		if(loseGameReason == NewFlowController.LoseGameReason.PlayerQuit)
			return;

		// Relies on HandleFirstStartOfALevel having recorded this pair at level start; LevelInfo
		// is a class, so setting hasFinished changes the stored entry.
		var levelInfo = levelInfos.Find(info => info.worldId == worldId && info.levelId == levelId);
		if(levelInfo.hasFinished)
			return;

		levelInfo.hasFinished = true;
		NewEvent("First End Of A Level", GetLevelName(worldId, levelId));
	}

	private void HandleWorldStarted() {
		var worldId = NewFlowController.Instance.LastSelectedMapId;

		// Only the first start of any level in a world sends World Started.
		if(worldInfos.Exists(worldInfo => worldInfo.worldId == worldId))
			return;

		worldInfos.Add(new WorldInfo { worldId = worldId });
		NewEvent("World Started", worldId.ToString());
	}

	private void HandleWorldFinished(int worldId, int levelId, bool win, NewFlowController.LoseGameReason loseGameReason) {
		if(loseGameReason == NewFlowController.LoseGameReason.PlayerQuit)
			return;

		// Only a win on level 12, or another multiple of 12, can finish a world.
		if(levelId % 12 != 0)
			return;

		if(!win)
			return;

		// Relies on HandleWorldStarted having added this world at level start; setting hasFinished
		// changes the stored entry.
		var worldInfo = worldInfos.Find(info => info.worldId == worldId);
		if(worldInfo.hasFinished)
			return;

		worldInfo.hasFinished = true;
		NewEvent("World Finished", worldId.ToString());
	}

	private void HandleLoseLevel(int worldId, int levelId, bool win, NewFlowController.LoseGameReason loseGameReason) {
		if(win)
			return;

		if(loseGameReason == NewFlowController.LoseGameReason.PlayerQuit)
			return;

		var levelName = GetLevelName(worldId, levelId);
		// Lose reasons other than these two send no event.
		switch(loseGameReason) {
		case NewFlowController.LoseGameReason.NoMoreMoves:
			NewEvent("Lose a Level: No More Movement", levelName);
			break;
		case NewFlowController.LoseGameReason.NoMoreHealth:
			NewEvent("Lose a Level: Dead", levelName);
			break;
		}
	}

	private void HandleIAPPurchaseCount(InAppItem inAppItem, string description) {
		iapCount++;
		// The counter is raised before the switch, so the first purchase ever, counted across
		// sessions, sends First IAP Purchase.
		switch(iapCount) {
		case 1:
			NewEvent("First IAP Purchase", description);
			break;
		case 2:
			NewEvent("Second IAP Purchase", description);
			break;
		default:
			NewEvent("Other IAP Purchase", description);
			break;
		}
	}

	private void HandleIAPPurchaseByHighestLevelPlayed(InAppItem inAppItem, string description) {
		HighestLevelPlayedEvent("IAP Purchase: " + description);
	}

	private void HandlePowerUpPurchase(Item item) {
		// Only power-up items are counted here; HandleLifesPurchase picks out lives items from the
		// same store event.
		if(item.Division != Item.Member.PowerUp)
			return;

		var description = Localization.Localize(item.Description).ToLower();
		HandlePowerUpPurchaseCount(item, description);
		HandlePowerUpPurchaseByHighestLevelPlayed(item, description);
	}

	private void HandlePowerUpPurchaseCount(Item item, string description) {
		powerUpPurchaseCount++;
		switch(powerUpPurchaseCount) {
		case 1:
			NewEvent("First Power-up Purchase", description);
			break;
		case 2:
			NewEvent("Second Power-up Purchase", description);
			break;
		default:
			NewEvent("Other Power-up Purchase", description);
			break;
		}
	}

	private void HandlePowerUpPurchaseByHighestLevelPlayed(Item item, string description) {
		HighestLevelPlayedEvent("Power-up Purchase: " + description);
	}

	private void HandleLifesPurchase(Item item) {
		if(item.Division != Item.Member.Lives)
			return;

		HandleLifesPurchaseCount(item);
		HandleLifesPurchaseByHighestLevelPlayed(item);
	}

	private void HandleLifesPurchaseCount(Item item) {
		lifesPurchaseCount++;
		// Lives items are read as ConsumableItem for their amount; an amount of 5 gives the label
		// "5 lives".
		var description = (item as ConsumableItem).Amount + " lives";
		switch(lifesPurchaseCount) {
		case 1:
			NewEvent("First Lifes Purchase", description);
			break;
		case 2:
			NewEvent("Second Lifes Purchase", description);
			break;
		default:
			NewEvent("Other Lifes Purchase", description);
			break;
		}
	}

	private void HandleLifesPurchaseByHighestLevelPlayed(Item item) {
		HighestLevelPlayedEvent("Lifes Purchase: " + (item as ConsumableItem).Amount);
	}

	/// <summary>
	/// Labels the event with the highest level played at least once, as world_level or None.
	/// </summary>
	private void HighestLevelPlayedEvent(string eventName) {
		int world, level;
		FindHighestLevelPlayedAtLeastOnce(out world, out level);
		NewEvent(eventName, GetLevelName(world, level));
	}

	/// <summary>
	/// Uses the current world and stage if that pair was ever started; otherwise it steps back one
	/// level, wrapping from level 1 to level 12 of the previous world (world 3, level 1 gives
	/// 2_12). World 1, level 1 never started yields -1, -1.
	/// </summary>
	private void FindHighestLevelPlayedAtLeastOnce(out int world, out int level) {
		var currentWorld = PlayerDataController.Instance.CurrentWorld;
		var currentLevel = PlayerDataController.Instance.CurrentStage;

		if(levelInfos.Exists(info => info.worldId == currentWorld && info.levelId == currentLevel)) {
			world = currentWorld;
			level = currentLevel;
		} else if(currentLevel > 1) {
			world = currentWorld;
			level = currentLevel - 1;
		} else if(currentWorld > 1 && currentLevel == 1) {
			world = currentWorld - 1;
			level = 12;
		} else {
			world = -1;
			level = -1;
		}
	}

	/// <summary>
	/// A world of -1 is the marker from FindHighestLevelPlayedAtLeastOnce for no level.
	/// </summary>
	private string GetLevelName(int world, int level) {
		if(world == -1)
			return "None";
		return world + "_" + level;
	}

	/// <summary>
	/// Without saved data, only the first launch time is set; the counters and lists keep their
	/// initial values.
	/// </summary>
	private void Load() {
		var data = Data.Load();
		if(data == null) {
			firstLaunchDate = DateTime.UtcNow;
			return;
		}

		firstLaunchDate = data.firstLaunchDate;
		iapCount = data.iapCount;
		powerUpPurchaseCount = data.powerUpPurchaseCount;
		lifesPurchaseCount = data.lifesPurchaseCount;
		noMoreLivesCount = data.noMoreLivesCount;
		levelInfos = data.levelInfos;
		worldInfos = data.worldInfos;
	}

	/// <summary>
	/// Writes the current counters and both lists to GameAnalytics.xml.
	/// </summary>
	private void Save() {
		var data = new Data {
			firstLaunchDate = firstLaunchDate,
			iapCount = iapCount,
			powerUpPurchaseCount = powerUpPurchaseCount,
			lifesPurchaseCount = lifesPurchaseCount,
			noMoreLivesCount = noMoreLivesCount,
			levelInfos = levelInfos,
			worldInfos = worldInfos,
		};
		data.Save();
	}

	/// <summary>
	/// Identifies a level by world and level id; hasFinished is set when its first non-quit end is
	/// reported.
	/// </summary>
	public class LevelInfo {
		public int worldId;
		public int levelId;
		public bool hasFinished;
	}

	public class WorldInfo {
		public int worldId;
		public bool hasFinished;
	}

	/// <summary>
	/// Saved state; Load above treats a null result from Data.Load as a first launch.
	/// </summary>
	public class Data : PersistentData {
		static string fileName = "GameAnalytics.xml";
		public DateTime firstLaunchDate;
		public int iapCount;
		public int powerUpPurchaseCount;
		public int lifesPurchaseCount;
		public int noMoreLivesCount;
		public List<LevelInfo> levelInfos;
		public List<WorldInfo> worldInfos;

		public Data() : base(fileName) {}

		public static Data Load() {
			var data = (Data)new Data().ReadXML();
			return data;
		}

		public void Save() {
			WriteXML();
		}
	}
}
