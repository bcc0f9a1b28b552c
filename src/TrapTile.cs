/*
 * Trap tile whose kind comes from its numbers: any slowed rounds make it Slow, otherwise any
 * snared rounds make it Snare, otherwise it is Damage. Start keeps only the matching child visual.
 * Activation deals damage and applies snare or slow rounds through GameBoardNormal unless the
 * board's TrapCancel flag absorbs it. The parameter overload is used by spawned traps and destroys
 * its tile afterwards.
 */
using UnityEngine;

public class TrapTile : TileMember {
	public int damage;
	public int snaredRounds;
	public int slowedRounds;
	public TrapType trapType;
	public GameGrid.BlowedType specificStone;
	public GameObject Block;
	public GameObject Damage;
	public GameObject Slow;
	public float depth;
	

	public enum TrapType {
		None = 0,
		Damage = 1,
		Slow = 2,
		Snare = 3
	}
	
	private void Start(){
		// Keeps only the child for the resolved kind (Block for Snare, Slow for Slow, Damage
		// otherwise), destroys the other two and zeroes the other round count. For example,
		// slowedRounds 2 with snaredRounds 4 becomes a Slow trap with snaredRounds 0.
		trapType = GetTrapType(damage, snaredRounds, slowedRounds);
		if(trapType == TrapType.Slow){
			snaredRounds = 0;
			Destroy(Damage);
			Destroy(Block);
			Damage = null;
			Block = null;
			if(Slow != null){
				Vector3 pos = Slow.transform.GetChild(0).localPosition;
				pos.z = -10f - depth;
				Slow.transform.GetChild(0).localPosition = pos;
			}
		}else if(trapType == TrapType.Snare){
			slowedRounds = 0;
			Destroy(Damage);
			Destroy(Slow);
			Damage = null;
			Slow = null;
			if(Block != null){
				Vector3 pos = Block.transform.GetChild(0).localPosition;
				pos.z = -10f - depth;
				Block.transform.GetChild(0).localPosition = pos;
			}
		}else{
			Destroy(Block);
			Destroy(Slow);
			Block = null;
			Slow = null;
			if(Damage != null){
				Vector3 pos = Damage.transform.GetChild(0).localPosition;
				pos.z = -10f - depth;
				Damage.transform.GetChild(0).localPosition = pos;
			}
		}
	}
	
	public void OnEnable(){
		if(inEditMode){
			Start();
		}
	}
	
	/// <summary>
	/// Uses the passed values rather than the fields, and destroys its own game object at the end
	/// even when the activation was cancelled.
	/// </summary>
	public void ActivateTrap(int damage, int snaredRounds, GameGrid.BlowedType specificStone, int slowedRounds) {
		trapType = GetTrapType(damage, snaredRounds, slowedRounds);
		if (StageManager.Instance.GameBoard != null) {
			GameBoardNormal gameBoardNormal = StageManager.Instance.GameBoard as GameBoardNormal;
			if(gameBoardNormal != null)
			{
				// TrapCancel is a one-shot flag: when set, it is cleared and this activation
				// applies no damage, rounds or effect.
				if (gameBoardNormal.TrapCancel) {
					gameBoardNormal.TrapCancel = false;
				}else {
					
					if (damage > 0 && PlayerDataController.Instance != null) {
						// For damage above zero, Mathf.Min(-damage, damage) is -damage, so 30
						// damage passes -30 to SetHealth.
						PlayerDataController.Instance.SetHealth(Mathf.Min(-damage, damage));
					}
					
					// Only the resolved kind's rounds apply here, so slow wins when both counts
					// are given. The parameterless ActivateTrap below applies both counts
					// independently.
					if(trapType == TrapType.Slow){
						if (slowedRounds > 0) {
							(StageManager.Instance.GameBoard as GameBoardNormal).SlowAvatar(slowedRounds);
						}
					}else if(trapType == TrapType.Snare){
						if (snaredRounds > 0) {
							(StageManager.Instance.GameBoard as GameBoardNormal).SnareAvatar(snaredRounds, specificStone);
						}
					}
					
					PlayFX();
					
					
				}
			}
		}
		Destroy(this.gameObject);
	}
	
	/// <summary>
	/// Uses the tile's own fields. It does not destroy itself.
	/// </summary>
	public void ActivateTrap() {
		if (StageManager.Instance.GameBoard != null) {
			GameBoardNormal gameBoardNormal = StageManager.Instance.GameBoard as GameBoardNormal;
			if(gameBoardNormal != null)
			{
				if (gameBoardNormal.TrapCancel) {
					gameBoardNormal.TrapCancel = false;
				} else {
					if (damage > 0 && PlayerDataController.Instance != null) {
						PlayerDataController.Instance.SetHealth(Mathf.Min(-damage, damage));
					}		
					if(snaredRounds>0)
						(StageManager.Instance.GameBoard as GameBoardNormal).SnareAvatar(snaredRounds, specificStone);
					
					if(slowedRounds>0)
						(StageManager.Instance.GameBoard as GameBoardNormal).SlowAvatar(slowedRounds);
					
					PlayFX();	
				}
			}
		}
	}
	
	public override void EditRefresh(TileMemberData tmd ){
		TrapTileMemberData trapTileMemberData = tmd as TrapTileMemberData;
		slowedRounds = trapTileMemberData.SlowedRounds;
		snaredRounds = trapTileMemberData.SnaredRounds;
		damage = trapTileMemberData.Damage;
		depth = trapTileMemberData.Depth;
		Start();
	}

	public override void LandAction ()
	{
		// Without a PlayerDataController the trap fires with no sound and sets no mission flag.
		// Otherwise only landings while not invincible fire it.
		if (PlayerDataController.Instance == null) {
			ActivateTrap ();
		} else if (!PlayerDataController.Instance.Invincible)//invincible
		{
			SoundFXManager.Play("BoardTrap");
			ActivateTrap ();
			
			MissionController.Instance.TrapActivated = true;
		}
	}
	
	/// <summary>
	/// Damage is never checked: (30, 5, 0) gives Snare, and (0, 0, 0) still gives Damage.
	/// </summary>
	public TrapType GetTrapType(int damage, int snaredRounds, int slowedRounds){
		if (slowedRounds > 0) {
			return TrapType.Slow;
		} else if (snaredRounds > 0) {
			return TrapType.Snare;
		} else {
			return TrapType.Damage;
		}
	}
	
	/// <summary>
	/// Builds a multi-line label from whichever values are set and shows it in upper case.
	/// </summary>
	private void TempFeedBack(int damage, int snaredRounds, GameGrid.BlowedType specificStone, int slowedRounds){
		string feedback = string.Empty;
		if(damage != 0){
			feedback += "DAMAGE: " + damage;
		}
		if(snaredRounds > 0){
			feedback += "\nSNAREDROUNDS: " + snaredRounds;
			if(specificStone != null && specificStone.Type != null){
				feedback += "\nSPECIFICSTONE: " + specificStone.Type + " " + specificStone.SpecializationType;
			}
		}
		if(slowedRounds > 0){
			feedback += "\nSLOWEDROUNDS: " + slowedRounds;
		}
		
		if(UIMenuManager.Instance != null)
			UIMenuManager.Instance.ShowFeedBackLabel(feedback.ToUpper());
	}
}
