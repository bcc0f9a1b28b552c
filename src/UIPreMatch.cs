/*
 * Shows the pre-match panel for one stage. Open(mapID, stageID) stores the ids and builds the
 * title and stage key, then calls the parameterless Open. That Open pauses the stage, shows the
 * screen blocker, takes ownership of the child power-up slots, fills the best score, time, grade
 * and mission rows from player data, and tweens the panel in. The level-type icon and description
 * are set afterwards. Close unpauses and tweens back; Hide deactivates and snaps back at once.
 */
using UnityEngine;

public class UIPreMatch : UIScreen
{
	[SerializeField]
	private float m_tweenDuration;
	
	[SerializeField]
	private Transform m_targetTransform;
	
	[SerializeField]
	private GameObject m_screenBlocker;

    [SerializeField]
    private UILabel m_scoreLabel;

    [SerializeField]
    private UILabel m_timeLabel;

    [SerializeField]
    private UILabel m_titleLabel;

    [SerializeField]
    private UIElement[] m_grades;

    [SerializeField]
    private UILabel m_levelDescriptionLabel;

    [SerializeField]
    private UISprite m_levelIcon;
	
	[SerializeField]
	private UIMission[] m_missions;

    private int m_currentMap;

    private int m_currentStage;

    /// <summary>
    /// Key for the player's saved performance, built as level{map}-{stage}, for example level2-5.
    /// </summary>
    private string m_selectedStageArchiveName;

	private Vector3 m_initPosition;

    /// <summary>
    /// Collected once in Awake from this screen's children. SetPowerUpSlotOwner then points each
    /// one at this screen.
    /// </summary>
    private UIPowerUpSlot[] m_powerUpSlots;

    #region data
    public UILabel ScoreLabel
    {
        get { return m_scoreLabel; }
        set { m_scoreLabel = value; }
    }

    public UILabel TimeLabel
    {
        get { return m_timeLabel; }
        set { m_timeLabel = value; }
    }

    public UIElement[] Grades
    {
        get { return m_grades; }
        set { m_grades = value; }
    }
	
	public UIMission[] Missions
    {
        get { return m_missions; }
        set { m_missions = value; }
    }
    #endregion

	void Awake()
    {
		m_initPosition = transform.localPosition;
        m_powerUpSlots = GetComponentsInChildren<UIPowerUpSlot>();
    }

    public void Open(int mapID, int stageID)
    {
        m_currentMap = mapID;
        m_currentStage = stageID;

        // For map 2, stage 5, the title is the localized Level_Name text followed by 2-5.
        m_titleLabel.text = Localization.Localize("Level_Name") + " " + mapID + "-" + stageID;
        m_selectedStageArchiveName = "level" + mapID + "-" + stageID;

        // The ids and stage key must be set before Open runs, because FillWithDataValues reads
        // them. The icon is set after it.
        Open();
        SetGameTypeIcon(mapID, stageID);
    }

    public void SetPowerUpSlotOwner()
    {
        foreach (UIPowerUpSlot slot in m_powerUpSlots)
        {
            slot.Owner = this;
        }
    }

    private void SetGameTypeIcon(int mapID, int stageID)
    {
        m_levelIcon.enabled = true;

        GameTypeEnum t_gameType = NewFlowController.Instance.GetLevelType(mapID, stageID);

        // A game type with no case here leaves the icon and description from the previous stage
        // unchanged.
        switch (t_gameType)
        {
            case GameTypeEnum.Boss:
                m_levelIcon.spriteName = "goal_icon_boss";
                m_levelDescriptionLabel.text = Localization.Localize("LevelType_Boss_Description");
                break;
            case GameTypeEnum.LimitedMoves:
                m_levelIcon.spriteName = "goal_icon_limited_moves";
                m_levelDescriptionLabel.text = Localization.Localize("LevelType_Limited_Moves_Description");
                break;
            case GameTypeEnum.Normal:
                m_levelIcon.spriteName = "goal_icon_normal";
                m_levelDescriptionLabel.text = Localization.Localize("LevelType_Normal_Description");
                break;
            case GameTypeEnum.Stamina:
                m_levelIcon.spriteName = "goal_icon_stamina";
                m_levelDescriptionLabel.text = Localization.Localize("LevelType_Stamina_Description");
                break;
            case GameTypeEnum.TimeChasing:
                m_levelIcon.spriteName = "goal_icon_time_chasing";
                m_levelDescriptionLabel.text = Localization.Localize("LevelType_Time_Chasing_Description");
                break;
            case GameTypeEnum.TimeCollapsing:
                m_levelIcon.spriteName = "goal_icon_time_collapsing";
                m_levelDescriptionLabel.text = Localization.Localize("LevelType_Time_Collapsing_Description");
                break;
        }
    }

    private void SetGrade(GradeType p_grade)
    {
        // There are three grade elements, and sprite 3 is the one SetEmptyGrade uses for an empty
        // element. Bronze fills only the first element, Silver the first two, and Gold all three
        // with sprites 0, 1 and 2. Any other grade leaves all three empty.
        switch (p_grade)
        {
            case GradeType.Bronze:
                m_grades[0].ChangeToSprite(0);
                m_grades[1].ChangeToSprite(3);
                m_grades[2].ChangeToSprite(3);
                break;
            case GradeType.Silver:
                m_grades[0].ChangeToSprite(0);
                m_grades[1].ChangeToSprite(1);
                m_grades[2].ChangeToSprite(3);
                break;
            case GradeType.Gold:
                m_grades[0].ChangeToSprite(0);
                m_grades[1].ChangeToSprite(1);
                m_grades[2].ChangeToSprite(2);
                break;
            default:
                m_grades[0].ChangeToSprite(3);
                m_grades[1].ChangeToSprite(3);
                m_grades[2].ChangeToSprite(3);
                break;
        }
    }

    private void SetEmptyGrade()
    {
        const int GRD_EMPTY_INDEX = 3;
        foreach (UIElement element in m_grades)
        {
            element.ChangeToSprite(GRD_EMPTY_INDEX);
        }
    }

    private string FormatTime(float p_time)
    {
        // Splits the seconds into whole minutes and the truncated remaining seconds. For 90, that
        // gives 1.5 minutes, so 1 minute and 0.5 × 60 = 30 seconds, shown as 1'30''.
        float t_minutes = p_time / 60;
        float t_seconds = (t_minutes - (int)t_minutes) * 60;

        return string.Format("{0}'{1}''", (int)t_minutes, (int)t_seconds);
    }

    private void FillWithDataValues()
    {
        PlayerPerformance levelPerformance = null;

        PlayerDataController playerData = PlayerDataController.Instance;
        // Without a PlayerDataController instance, nothing on the panel is updated, and it keeps
        // the values from its previous opening.
        if (playerData != null)
        {
            levelPerformance = playerData.GetStagePerformance(m_selectedStageArchiveName);

            string missionLabel_0 = WorldContainer.Instance.FillMissionLabel(m_currentMap, m_currentStage, 0);
			string missionLabel_1 = WorldContainer.Instance.FillMissionLabel(m_currentMap, m_currentStage, 1);
            
            if (levelPerformance != null)
            {
                m_scoreLabel.text = levelPerformance.BestScore.ToString();
                m_timeLabel.text = FormatTime(levelPerformance.BestTime);
                SetGrade(levelPerformance.BestGrade);
				
				// A mission row is hidden when the controller reports Nope for it. Otherwise it
				// shows its label and the saved completion flag.
				if (MissionController.Instance.GetCurrentMission(m_currentMap, m_currentStage, 0) == CurrentMission.Nope)
                {
                    m_missions[0].Hide();
                }
                else
                {
                    m_missions[0].SetMissionValues(missionLabel_0, string.Empty, levelPerformance.MissionComplete_0);
                }
				
				if (MissionController.Instance.GetCurrentMission(m_currentMap, m_currentStage, 1) == CurrentMission.Nope)
                {
                    m_missions[1].Hide();
                }
                else
                {
                    m_missions[1].SetMissionValues(missionLabel_1, string.Empty, levelPerformance.MissionComplete_1);
                }
			}
			else
            {
                // A stage with no saved performance shows zero score and time, empty grades, and
                // every shown mission as not complete.
                m_scoreLabel.text = "0";
                m_timeLabel.text = "0";
                SetEmptyGrade();
				
				if (MissionController.Instance.GetCurrentMission(m_currentMap, m_currentStage, 0) == CurrentMission.Nope)
                {
                    m_missions[0].Hide();
                }
                else
                {
                    m_missions[0].SetMissionValues(missionLabel_0, string.Empty, false);
                }
				
				if (MissionController.Instance.GetCurrentMission(m_currentMap, m_currentStage, 1) == CurrentMission.Nope)
                {
                    m_missions[1].Hide();
                }
                else
                {
                    m_missions[1].SetMissionValues(missionLabel_1, string.Empty, false);
                }
            }
        }
    }

    public override void Open()
    {
		base.Open();

        // The stage stays paused and the blocker shown while the panel is open; Close undoes both.
        StageManager.Instance.IsPause = true;
        m_screenBlocker.SetActiveRecursively(true);

        SetPowerUpSlotOwner();
        FillWithDataValues();

        StartTweenPosition(m_targetTransform.localPosition, m_tweenDuration, UITweener.Method.EaseIn, false);
    }

    public override bool Close()
    {
        StageManager.Instance.IsPause = false;
        m_screenBlocker.SetActiveRecursively(false);
		
        StartTweenPosition(m_initPosition, m_tweenDuration, UITweener.Method.EaseOut, true);
        return true;
    }

	public override void Hide()
    {
        if (!gameObject.active)
            return;

        gameObject.SetActiveRecursively(false);
		// Hide also hides the blocker but, unlike Close, leaves the stage's pause flag as it is.
		m_screenBlocker.SetActiveRecursively(false);
        transform.localPosition = m_initPosition;
    }

    protected override void TweenPositionCloseAtEnd()
    {
        UIMenuManager.Instance.IsUiAnimation = false;
        // Clears the menu manager's animation flag first, then runs the base Close that Close
        // itself skipped.
        base.Close();
    }

    private void PlayButton()
    {
        UIMenuManager.Instance.OnPreMatchPlay();
    }

    private void CloseButton()
    {
        UIMenuManager.Instance.OnPreMatchClose();
    }
}
