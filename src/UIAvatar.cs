/*
 * Shows a slide-in player profile panel with name and photo, level, grade percentages, last
 * achievement, current world and stage, and an experience bar. Open fills these from
 * PlayerDataController, AchievementManager and localization, marks a UI animation as running on
 * UIMenuManager, and tweens the panel from its starting position to toCenter. Close tweens it back
 * and leaves the base close and the clearing of the animation flag to TweenPositionCloseAtEnd. The
 * experience bar also refreshes whenever the player's experience changes while the panel exists.
 */
using UnityEngine;

public class UIAvatar : UIScreen
{
	public GameObject profileScreen = null;
	
	public GameObject avatarBlocker = null;
	public Transform toCenter = null;

	public UITexture playerPhoto = null;
	public UILabel playerNameLabel = null;	
	public UILabel playerLevellabel = null;	
	
	public UILabel bronzeGradeLabel = null;	
	public UILabel silverGradeLabel = null;	
	public UILabel goldGradeLabel = null;	
	
	public UILabel currentWorldLevelLabel = null;
	
	public UILabel achievementNameLabel = null;
	public UILabel achievementDescriptionLabel = null;
	[SerializeField]
	private UIFilledSprite m_xpBar;
	
	private MissionData completedMission = null;
    private FacebookFriendData playerFbData;
    public float velocity = 0.5f;
    /// <summary>
    /// The panel's starting local position, captured in Awake; Close tweens back to it.
    /// </summary>
    private Vector3 toTop;
	
	private float bronzeGrade = 0;
	private float silverGrade = 0;
	private float goldGrade = 0;
	
	private void Start()
	{
		if(PlayerDataController.Instance != null)
		{
			PlayerDataController.Instance.OnChangeExperience += OnChangeExperience;
		}
	}
	
	private void OnDestroy()
	{
		if(PlayerDataController.Instance != null)
		{
			// Removing the handler added in Start keeps the controller from calling into this
			// destroyed panel.
			PlayerDataController.Instance.OnChangeExperience -= OnChangeExperience;
		}		
	}
	
	private void Awake()
	{
		toTop = transform.localPosition;

        // The profile is filled this early only when friend data is already present; Open fills it
        // again regardless.
        if (FacebookHandler.Instance.FbFriendData.Count > 0)
		{
			FillAvatarFbProfile();
		}
	}

	private void ToProfilePanel()
	{
		profileScreen.SetActiveRecursively(true);

		PlayerDataController playerData = PlayerDataController.Instance;
        // Grades come back through out parameters into the fields read by the labels below.
        playerData.GetGradeTypePercent(out bronzeGrade,out silverGrade,out goldGrade);

        int level = playerData.PlayerLevel;
        playerLevellabel.text = Localization.Localize("Level");
        // The localized text is treated as a template in which a #value placeholder becomes the
        // level, so "Level #value" with level 7 reads "Level 7".
        playerLevellabel.text = playerLevellabel.text.Replace("#value",level.ToString());
		
		completedMission = PlayerDataController.Instance.LastCompletedMission;
		
		achievementNameLabel.text = LastAchievementName();
		achievementDescriptionLabel.text = LastAchievementDescription();

		// Format 0.0 keeps one decimal, so 42.37 shows as 42.4%.
		bronzeGradeLabel.text = string.Format("{0:0.0}",bronzeGrade)+"%"; 
		silverGradeLabel.text = string.Format("{0:0.0}",silverGrade)+"%"; 
		goldGradeLabel.text = string.Format("{0:0.0}",goldGrade)+"%"; 

		int CurrentWorld = playerData.CurrentWorld; 
        int CurrentStage = playerData.CurrentStage; 
        currentWorldLevelLabel.text = "WORLD " + CurrentWorld + " - LEVEL " + CurrentStage;

	} 


	private string LastAchievementName()
	{
		string n;
		// When LastCompleted tests false, the no-mission text is shown in place of a name.
		if(AchievementManager.LastCompleted)
		{
			n = AchievementManager.LastCompleted.LocalizedName.ToUpper();
		}
		else
		{
			n = Localization.Localize("MissionDescription_NoMission");
		}
		return n;
	}
	
	private string LastAchievementDescription()
	{
		string n;
		if(AchievementManager.LastCompleted)
		{
			n = AchievementManager.LastCompleted.LocalizedDescription.ToUpper();
		}
		else
		{
			n = Localization.Localize("MissionDescription_NoMission");
		}
		return n;


	}
	
	private void CloseUI()
	{
		UIMenuManager.Instance.IsUiAnimation = true;
		UIMenuManager.Instance.OnUiAvatarClose();
	}

    private void FillAvatarFbProfile()
    {
        string userName = PlayerDataController.Instance.PlayerName;
        // A null name hides the label rather than showing empty text, and a null photo leaves the
        // current texture in place.
        if (userName != null)
        {
            playerNameLabel.enabled = true;
            playerNameLabel.text = userName.ToUpper();
        }
        else
        {
            playerNameLabel.enabled = false;
        }

        Texture2D playerPhotoM = PlayerDataController.Instance.GetPlayerPhoto();
        if (playerPhotoM != null)
        {
            playerPhoto.mainTexture = playerPhotoM;
        }
    }
	
    /// <summary>
    /// Sets the UI visible to the player touches it
    /// </summary>
	public override void Open()
	{
		// Opening an already active panel does nothing, so the data refresh and tween are not
		// restarted.
		if(gameObject.active)
		{
			return;
		}

		FillAvatarFbProfile();
		
		UIMenuManager.Instance.IsUiAnimation = true;
		base.Open();

		avatarBlocker.SetActiveRecursively(true);
		ToProfilePanel();

		// The handler is called directly to set the bar on open; its argument is unused, because
		// the fill comes from GetXpToNextLevelPercent.
		OnChangeExperience(PlayerDataController.Instance.CurrentXp);

        Vector3 v = toCenter.localPosition;
        StartTweenPosition(v, velocity, UITweener.Method.EaseIn, false);
	}

    /// <summary>
    /// Triggers a tween to move UI from view
    /// </summary>
    /// <returns></returns>
	public override bool Close()
	{
		avatarBlocker.SetActiveRecursively(false);

        StartTweenPosition(toTop, velocity, UITweener.Method.EaseIn, true);

        // Returns true as soon as the closing tween starts, while the panel is still visible and
        // base.Close has not yet run.
        return true;
	}

    /// <summary>
    /// Finishes the close begun in Close by clearing the animation flag set in Open and running the
    /// base close.
    /// </summary>
    protected override void TweenPositionCloseAtEnd()
    {
        UIMenuManager.Instance.IsUiAnimation = false;
        base.Close();
    }

	private void OnChangeExperience(float p_xp)
	{
		m_xpBar.fillAmount = PlayerDataController.Instance.GetXpToNextLevelPercent();
	}
}
