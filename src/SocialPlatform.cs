/*
 * Base for platform-specific social backends. One instance is published as Active, and the
 * IsAuthenticated setter raises the static success or fail event when the value changes.
 */
using UnityEngine;

public class SocialPlatform : MonoBehaviour {
	private static SocialPlatform active;
	public static SocialPlatform Active
	{
		get { return active; }
		protected set { active = value; }
	}

	public static event System.Action OnAuthenticationSuccess;
	public static event System.Action OnAuthenticationFail;

	private bool isAuthenticated;

	public bool IsAuthenticated
	{
		get { return isAuthenticated; }
		set 
		{
			// The first assignment always raises an event even if the value is unchanged, since
			// TriedAuthenticate starts false. Setting false first fires OnAuthenticationFail, and
			// setting false again then does nothing.
			if(TriedAuthenticate && isAuthenticated == value) {
				return;
			}
			
			TriedAuthenticate = true;
			
			isAuthenticated = value;
			Debug.Log("[SocialPlatform] IsAuthenticated " + isAuthenticated); 
			
			if(isAuthenticated) {
				if(OnAuthenticationSuccess != null) {
					OnAuthenticationSuccess();
				}
			} else {
				if(OnAuthenticationFail != null) {
					OnAuthenticationFail();
				}
			}
		} 
	}
	
	public bool TriedAuthenticate { get; private set; }
	
	public virtual string UserID { get; protected set; }
	
	public virtual void ReportProgress(string achievementID, float currentStep, float totalSteps, System.Action<bool> callback = null) {
		Debug.Log ("[SocialPlatform] Report Progress: id: " + achievementID + " currentStep: " + currentStep + " target: " + totalSteps);
	}

	public virtual void ReportScore(string leaderboardID, long score, System.Action<bool> callback = null) {
	}
}
