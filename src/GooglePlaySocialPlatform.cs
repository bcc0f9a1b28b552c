/*
 * Connects achievements and leaderboards to Google Play Game Services, and its Awake, OnDestroy
 * and report methods return early on any platform other than Android. Awake makes this object the
 * active SocialPlatform and subscribes to the sign-in events. Start then authenticates if the
 * player is not already signed in. The sign-in handlers set the inherited IsAuthenticated flag,
 * and reports made while it is false are dropped rather than queued.
 */
using UnityEngine;

public class GooglePlaySocialPlatform : SocialPlatform {
	
	// Use this for initialization
	void Awake () {
		if(Application.platform != RuntimePlatform.Android) {
			return;
		}

		Debug.Log("[ACHIEVEMENTS] Active = GooglePlay");
		Active = this;

		GPGManager.authenticationSucceededEvent += authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent += authenticationFailedEvent;

		PlayGameServices.setWelcomeBackToastSettings(GPGToastPlacement.TOP_CENTER, 0);
		PlayGameServices.setAchievementToastSettings(GPGToastPlacement.TOP_CENTER, 0);
		PlayGameServices.enableDebugLog(true);
	}

	// Use this for initialization
	void Start () {
		Authenticate();
	}

	void OnDestroy() {
		if(Application.platform != RuntimePlatform.Android) {
			return;
		}

		GPGManager.authenticationSucceededEvent -= authenticationSucceededEvent;
		GPGManager.authenticationFailedEvent -= authenticationFailedEvent;
	}

	public override void ReportProgress(string achievementID, float currentStep, float totalSteps, System.Action<bool> callback = null) {
		if(Application.platform != RuntimePlatform.Android) {
			return;
		}

		if(!IsAuthenticated) {
			return;
		}
		Debug.Log("[GooglePlay] Report Progress " + achievementID + " / " + currentStep + " / " + totalSteps);
		// Looks up the server's metadata for this achievement, and an id it does not list ends the
		// report.
		GPGAchievementMetadata achievement = PlayGameServices.getAllAchievementMetadata().
			Find(data => data.achievementId == achievementID);

		if(achievement == null) {
			return;
		}

		// Steps already reached are skipped, so resending the same progress sends nothing.
		if(achievement.completedSteps >= currentStep) {
			return;
		}

		if(currentStep < achievement.numberOfSteps) {
			// Increments add to the server count, so only the gap is sent: 3 completed and a
			// currentStep of 5.7 gives FloorToInt(2.7) = 2. A gap under one step floors to 0 and
			// is skipped.
			int diff = Mathf.FloorToInt(currentStep - achievement.completedSteps);
			if(diff > 0) {
				Debug.Log("[GooglePlay] Report Progress Increment " + diff);
				PlayGameServices.incrementAchievement(achievementID, diff);
			}
		} else {
			Debug.Log("Unlock: " + achievementID);
			PlayGameServices.unlockAchievement(achievementID, true);
		}
	}
	
	public override void ReportScore(string leaderboardID, long score, System.Action<bool> callback = null) {
		if(Application.platform != RuntimePlatform.Android) {
			return;
		}

		if(!IsAuthenticated) {
			return;
		}
		PlayGameServices.submitScore(leaderboardID, score);
	}

	public override string UserID
	{
		get {
			return PlayGameServices.getLocalPlayerInfo().playerId;
		}
	}
	
	private void Authenticate() {
		if(Application.platform == RuntimePlatform.Android && !PlayGameServices.isSignedIn()) {
			PlayGameServices.authenticate ();
		}
	}

	private void authenticationSucceededEvent(string id) {
		IsAuthenticated = true;
	}

	private void authenticationFailedEvent(string error) {
		Debug.Log("Game Play Services login error: " + error);
		IsAuthenticated = false;
	}
}
