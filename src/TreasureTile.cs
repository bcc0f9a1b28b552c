/*
 * Reward tile that adds bonusGold coins and bonusScore points on the first landing after Start,
 * unless the player is invincible. It also pushes its icon forward by depth.
 */
using UnityEngine;

public class TreasureTile : TileMember {
	public int bonusGold;
	public int bonusScore;
	public bool freePowerUp;
	public float depth;
	private bool alreadyActive;
	
	public void Start(){
		alreadyActive = false;
		Vector3 pos = transform.GetChild(0).GetChild(0).localPosition;
		pos.z = -10f - depth;
		transform.GetChild(0).GetChild(0).localPosition = pos;
	}
	
	public void OnEnable(){
		if(inEditMode){
			Start();
		}
	}
	
	public override void LandAction ()
	{
		if(alreadyActive){
			return;
		}
		
		// The flag is set before the invincibility check, so a landing while invincible also uses
		// up the treasure. Only Start resets it.
		alreadyActive = true;
		if (PlayerDataController.Instance != null && !PlayerDataController.Instance.Invincible)//invincible
		{
			PlayerDataController.Instance.SetCoins(bonusGold);
			if(PontuationManager.Instance != null)
				PontuationManager.Instance.CurrentScore += bonusScore;
		}
	}
	
	public override void EditRefresh(TileMemberData tmd ){
		TreasureTileMemberData treasureTileMemberData = tmd as TreasureTileMemberData;
		depth = treasureTileMemberData.Depth;
		Start();
	}
}
