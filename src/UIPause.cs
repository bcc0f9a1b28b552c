/*
 * Runs the in-game pause panel. Open turns on a screen blocker, tweens the panel to the target
 * minus m_axisYDiference and fills in the world/level label and the two mission rows. Close tweens
 * the panel back to its starting position. base.Close runs only from TweenPositionCloseAtEnd, and
 * Hide snaps the panel shut with no animation. The buttons hand each action to UIMenuManager.
 */
using UnityEngine;

public class UIPause : UIScreen
{
    [SerializeField] private float m_tweenDuration;

    [SerializeField] private Transform m_targetTransform;
    
    [SerializeField] private GameObject m_screenBlocker;

    [SerializeField]
    private UILabel m_currentWorldLevelLabel;

	public float m_axisYDiference;

	public UIMission m_mission_0;

	public UIMission m_mission_1;

    private Vector3 m_initPosition;

    private void Awake()
    {
        m_initPosition = transform.localPosition;
    }

    private void Resume()
    {
        UIMenuManager.Instance.OnResumeGame();
		// Clicks on the game grid are turned back on when the game resumes.
		StageManager.Instance.GameGrid.AcceptClick = true;
    }

    private void Restart()
    {
        // false opens the confirmation popup in restart mode.
        UIMenuManager.Instance.OnPausePopUp(false);
    }

    private void OnShop() {
        UIMenuManager.Instance.OnShopPausedGame();
    }

    private void SetMissionValues()
	{
		string l_mission_0_Label = WorldContainer.Instance.FillMissionLabel(StageManager.Instance.CurrentWorld, StageManager.Instance.CurrentStage, 0);
		string l_mission_1_Label = WorldContainer.Instance.FillMissionLabel(StageManager.Instance.CurrentWorld, StageManager.Instance.CurrentStage, 1);
		PlayerPerformance l_performance = PlayerDataController.Instance.GetStagePerformance(StageManager.Instance.CurrentStage, StageManager.Instance.CurrentWorld);

		// Coin and item-combination missions show a saved completion if one exists, otherwise the
		// live status from GetMissionStatus.
		if((MissionController.Instance.CurrentMission_0 == CurrentMission.GetCoin) || (MissionController.Instance.CurrentMission_0 == CurrentMission.ItemsCombination))
		{
			if(l_performance != null && l_performance.MissionComplete_0)
			{
				m_mission_0.SetMissionValues(l_mission_0_Label, string.Empty, l_performance.MissionComplete_0);
			}
			else
			{
				m_mission_0.SetMissionValues(l_mission_0_Label, string.Empty, MissionController.Instance.GetMissionStatus(0));
			}
		}
		else if(l_performance != null)
		{
			// Other mission types are hidden when the stage has no mission in this slot. Otherwise
			// they show the saved completion.
			if(MissionController.Instance.GetCurrentMission(StageManager.Instance.CurrentWorld, StageManager.Instance.CurrentStage, 0) == CurrentMission.Nope)
			{
				m_mission_0.Hide();
			}
			else
			{
				m_mission_0.SetMissionValues(l_mission_0_Label, string.Empty, l_performance.MissionComplete_0);
			}
		}
		else
		{
			if(MissionController.Instance.GetCurrentMission(StageManager.Instance.CurrentWorld, StageManager.Instance.CurrentStage, 0) == CurrentMission.Nope)
			{
				m_mission_0.Hide();
			}
			else
			{
				// With no performance record, the mission shows as not complete.
				m_mission_0.SetMissionValues(l_mission_0_Label, string.Empty, false);
			}
		}




		// Mission slot 1 follows the same rules as slot 0.
		if((MissionController.Instance.CurrentMission_1 == CurrentMission.GetCoin) || (MissionController.Instance.CurrentMission_1 == CurrentMission.ItemsCombination))
		{
			if(l_performance != null && l_performance.MissionComplete_1)
			{
				m_mission_1.SetMissionValues(l_mission_1_Label, string.Empty, l_performance.MissionComplete_1);
			}
			else
			{
				m_mission_1.SetMissionValues(l_mission_1_Label, string.Empty, MissionController.Instance.GetMissionStatus(1));
			}
		}
		else if(l_performance != null)
		{
			if(MissionController.Instance.GetCurrentMission(StageManager.Instance.CurrentWorld, StageManager.Instance.CurrentStage, 1) == CurrentMission.Nope)
			{
				m_mission_1.Hide();
			}
			else
			{
				m_mission_1.SetMissionValues(l_mission_1_Label, string.Empty, l_performance.MissionComplete_1);
			}
		}
		else
		{
			if(MissionController.Instance.GetCurrentMission(StageManager.Instance.CurrentWorld, StageManager.Instance.CurrentStage, 1) == CurrentMission.Nope)
			{
				m_mission_1.Hide();
			}
			else
			{
				m_mission_1.SetMissionValues(l_mission_1_Label, string.Empty, false);
			}
		}
	}

    public override void Open()
    {
        base.Open();
        m_screenBlocker.SetActiveRecursively(true);

		Vector3 tragetPosition = m_targetTransform.localPosition;
		// With a target y of 0 and m_axisYDiference 50, the panel tweens to y = -50.
		tragetPosition.y -= m_axisYDiference;

        StartTweenPosition(tragetPosition, m_tweenDuration, UITweener.Method.EaseIn, false);

		SetMissionValues();

		m_currentWorldLevelLabel.text = Localization.Localize("World") + " " + StageManager.Instance.CurrentWorld + " - " + Localization.Localize("Level_Name") + StageManager.Instance.CurrentStage;
    }

    public override bool Close()
    {
        m_screenBlocker.SetActiveRecursively(false);
        StartTweenPosition(m_initPosition, m_tweenDuration, UITweener.Method.EaseOut, true);
        // Returns true at once. The real base.Close is left to TweenPositionCloseAtEnd.
        return true;
    }

    public override void Hide()
    {
        // Returns early if the panel is already inactive.
        if (!gameObject.active)
        {
            return;
        }

        m_screenBlocker.SetActiveRecursively(false);
        gameObject.SetActiveRecursively(false);
        // The position is reset so the next Open tweens from the resting spot.
        transform.localPosition = m_initPosition;
    }

    protected override void TweenPositionCloseAtEnd()
    {
        // Clears the animation flag before base.Close, so the menu buttons that check it work
        // again.
        UIMenuManager.Instance.IsUiAnimation = false;
        base.Close();
    }

    private void Quit()
    {
        // When CanPlayALevel is true, quitting asks for confirmation first (true = quit mode).
        // Otherwise it quits directly.
        if(NewFlowController.Instance.CanPlayALevel())
            UIMenuManager.Instance.OnPausePopUp(true);
        else UIMenuManager.Instance.OnPauseQuit();
    }
}
