/*
 * Draws a random outcome when the avatar lands here, unless the player is invincible, and then
 * applies it. SolveMystery makes a weighted pick among four outcomes. The bonus and trap outcomes
 * make a second weighted pick through GetResult and keep the rolled amounts in private fields.
 * They raise OnMysterySolve, and when RouletteAnimator.OnFinished fires they spawn a BonusTile or
 * TrapTile child that applies those amounts. The double dice and reverse outcomes raise
 * OnMysterySolve and change the GameBoardNormal directly.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class MysteryTile : TileMember {	
	public Transform MysteryIcon;
	public float depth;
	public BonusTile bonusTile;
	public TrapTile trapTile;
	/// <summary>
	/// These four are relative weights, not percentages. With 20, 10, 40 and 30 the total is 100
	/// and the bonus path covers rolls in [0, 20).
	/// </summary>
	public float bonusTileChance = 20f;
	public float trapTileChance = 10f;
	public float doubleDiceChance = 40f;
	public float reverseChance = 30f;
	/// <summary>
	/// These are the weights for the second pick inside the bonus and trap outcomes.
	/// GetBonusChances and GetTrapChances copy them into Chance lists.
	/// </summary>
	public float healthBonusChance = 1f;
	public float shieldBonusChance = 1f;
	public float doubleGaugeBonusChance = 1f;
	public float trapDamageChance = 1f;
	public float trapSnareChance = 1f;
	/// <summary>
	/// The int ranges below go to UnityEngine.Random.Range(int, int), which excludes its maximum,
	/// so 1 and 10 give 1 to 9. The shield time range uses the float overload, which includes both
	/// ends.
	/// </summary>
	public int minHealthToRefill = 1;
	public int maxHealthToRefill = 10;
	public int minShieldHealth = 1;
	public int maxShieldHealth = 10;
	public float minShieldTime = 5f;
	public float maxShieldTime = 20f;
	public int minDamage = 10;
	public int maxDamage = 50;
	public int minSlowedRounds;
	public int maxSlowedRounds;
	public int minSnaredRounds = 5;
	public int maxSnaredRounds = 10;
	public GameGrid.BlowedType specificStone = new GameGrid.BlowedType(typeof(NormalStone), "NormalFive");
	
	public enum MysteryResult {
		None =  0,
		x2Combo = 1,
		LifePlus = 2,
		Shield = 3,
		TrapDamage = 4,
		TrapSlow = 5,
		TrapSnare = 6,
		Reverse = 7,
		DoubleDiceRoll = 8
	}
	
	public class Chance {
		public MysteryResult result;
		public float chance;
	}
	
	/// <summary>
	/// Raised with the picked result each time a bonus, trap, double dice or reverse outcome is
	/// applied. The empty delegate lets it be raised without a null check.
	/// </summary>
	public event Action<MysteryTile, MysteryResult> OnMysterySolve = delegate{};
	
	private void RandomizeBonusTile(){
		// Values from an earlier pick are reset, so only the newly picked bonus carries non-zero
		// values into the spawned BonusTile.
		ClearBonusResultsAttributes();
		List<Chance> chances = GetBonusChances();
		MysteryResult result = GetResult(chances);
		SetBonusResultAttribute(result);
		
		// The handler is subscribed before OnMysterySolve is raised, so it is already in place
		// when any listener of that event runs. The handler removes itself when called.
		RouletteAnimator.OnFinished += HandleOnFinishedWithBonus;
		
		OnMysterySolve(this, result);
	}
	
	private void ClearBonusResultsAttributes(){
		healthToRefill = 0;
		shieldHealth = 0;
		shieldTime = 0;
		doubleGauge = false;
	}
	
	private List<Chance> GetBonusChances(){
		List<Chance> chances = new List<Chance>();
		
		chances.Add(new Chance(){result = MysteryResult.Shield, chance = shieldBonusChance});
		chances.Add(new Chance(){result = MysteryResult.x2Combo, chance = doubleGaugeBonusChance});
		// LifePlus is offered only when the character is below max health, so at full health the
		// bonus draw is split between Shield and x2Combo alone.
		if(PlayerDataController.Instance.CurrentCharacterHealth < PlayerDataController.Instance.MaxCharacterHealth){
			chances.Add(new Chance(){result = MysteryResult.LifePlus, chance = healthBonusChance});
		}
		return chances;
	}
	
	/// <summary>
	/// Walks the running total until it reaches the roll. With Shield 1, x2Combo 1 and LifePlus 1
	/// the sum is 3; a roll of 1.4 passes Shield (1 &lt; 1.4) and stops at x2Combo (2 &gt;= 1.4).
	/// An empty list returns None.
	/// </summary>
	private MysteryResult GetResult(List<Chance> chances){
		float chancesSum = GetChancesSum(chances);
		float randomValue = UnityEngine.Random.Range(0f, chancesSum);

		float chancesSumAux = 0;
		MysteryResult result = MysteryResult.None;

		foreach(Chance chance in chances){
			if((chancesSumAux + chance.chance) >= randomValue){
				result = chance.result;
				break;
			}
			chancesSumAux += chance.chance;
		}

		return result;
	}
	
	private float GetChancesSum(List<Chance> chances){
		float chancesSum = 0f;
		foreach(Chance chance in chances){
			chancesSum += chance.chance;
		}
		return chancesSum;
	}
	
	private void SetBonusResultAttribute(MysteryResult result){
		if(result == MysteryResult.Shield){
			shieldHealth = UnityEngine.Random.Range(minShieldHealth, maxShieldHealth);
			shieldTime = UnityEngine.Random.Range(minShieldTime, maxShieldTime);
		}else if(result == MysteryResult.x2Combo){
			doubleGauge = true;
		}else if(result == MysteryResult.LifePlus){
			healthToRefill = UnityEngine.Random.Range( minHealthToRefill , maxHealthToRefill);
		}
	}
	
	/// <summary>
	/// These hold the rolled bonus between the pick and HandleOnFinishedWithBonus, which passes all
	/// four to AddBonus. Values that were not picked keep their reset zero or false.
	/// </summary>
	private int healthToRefill;
	private int shieldHealth;
	private float shieldTime;
	private bool doubleGauge; 
	private void HandleOnFinishedWithBonus(){
		
		// Removing itself first means a later roulette finish cannot spawn a second bonus tile
		// from this pick.
		RouletteAnimator.OnFinished -= HandleOnFinishedWithBonus;
		
		// The spawned tile is parented to this tile and given its scale, so it sits on the same
		// board cell.
		Transform tileTransform = (Instantiate(bonusTile.gameObject, transform.position, Quaternion.identity) as GameObject).transform;
		tileTransform.parent = transform;
		tileTransform.localScale = transform.localScale;
		tileTransform.GetComponent<BonusTile>().AddBonus(healthToRefill, shieldHealth, shieldTime, doubleGauge);
		
	}
	
	private int trapDamage;
	private int trapSnareRounds;
	
	private void RandomizeTrapTile(){
		ClearTrapResultsAttributes();
		List<Chance> chances = GetTrapChances();
		MysteryResult result = GetResult(chances);
		SetTrapResultAttribute(result);

		RouletteAnimator.OnFinished += HandleOnFinishedWithTrap;
		
		OnMysterySolve(this, result);
	}
	
	private void ClearTrapResultsAttributes(){
		trapDamage = 0;
		trapSnareRounds = 0;
	}
	
	
	private List<Chance> GetTrapChances(){
		List<Chance> chances = new List<Chance>();

		chances.Add(new Chance(){result = MysteryResult.TrapDamage, chance = trapDamageChance});
		chances.Add(new Chance(){result = MysteryResult.TrapSnare, chance = trapSnareChance});
		
		return chances;
	}

	private void SetTrapResultAttribute(MysteryResult result){
		if(result == MysteryResult.TrapDamage){
			trapDamage = UnityEngine.Random.Range(minDamage, maxDamage);

		}else if(result == MysteryResult.TrapSnare){
			// The defaults 5 and 10 give 5 to 9 rounds. The trap pick offers only TrapDamage and
			// TrapSnare, so at most one of trapDamage and trapSnareRounds is non-zero.
			trapSnareRounds = UnityEngine.Random.Range(minSnaredRounds, maxSnaredRounds);
		}
	}

	
	private void HandleOnFinishedWithTrap(){
		
		RouletteAnimator.OnFinished -= HandleOnFinishedWithTrap;
		
		Transform tileTransform = (Instantiate(trapTile.gameObject, transform.position, Quaternion.identity) as GameObject).transform;
		tileTransform.parent = transform;
		tileTransform.localScale = transform.localScale;
		// The arguments are damage, snare rounds, no specific stone and zero slowed rounds. The
		// TrapTile therefore resolves to Snare when rounds were drawn and to Damage otherwise, and
		// this overload destroys the spawned tile after applying it.
		tileTransform.GetComponent<TrapTile>().ActivateTrap(trapDamage, trapSnareRounds, null, 0);

	}
	
	private void DoubleDiceRoll(){
		OnMysterySolve(this, MysteryResult.DoubleDiceRoll);
		(StageManager.Instance.GameBoard as GameBoardNormal) .DoubleDiceRoll();
	}
	
	private void ReverseMovement(){
		OnMysterySolve(this, MysteryResult.Reverse);
		(StageManager.Instance.GameBoard as GameBoardNormal).ReverseMovement = true;
	}

	private void SolveMystery(){
		// With the defaults the roll lies in [0, 100]: bonus [0, 20), trap [20, 30), double dice
		// [30, 70) and reverse [70, 100). For example, a roll of 25 takes the trap path.
		float mistery = UnityEngine.Random.Range(0f, bonusTileChance + trapTileChance + doubleDiceChance + reverseChance);
		
		Vector2 bonusTileChanceInterval, trapTileChanceInterval, doubleDiceChanceInterval, reverseChanceInterval;
		
		float previousValue;
		
		//Interavl for bonus chance
		bonusTileChanceInterval = new Vector2(0, bonusTileChance);
		
		//Interavl for trap chance
		trapTileChanceInterval = new Vector2(bonusTileChance, bonusTileChance + trapTileChance);
		
		//Interavl for double dice chance
		previousValue = bonusTileChance + trapTileChance;
		doubleDiceChanceInterval = new Vector2(previousValue, previousValue + doubleDiceChance);
		
		//Interavl for reverse chance
		previousValue += doubleDiceChance;
		reverseChanceInterval = new Vector2(previousValue, previousValue + reverseChance);
		
		//Bonus tile
		if (mistery >= bonusTileChanceInterval.x && mistery < bonusTileChanceInterval.y) {
			// The mission flags are set only when a MissionController exists.
			RandomizeBonusTile();
			if(MissionController.Instance != null)
				MissionController.Instance.BonusActivated = true;
		} 
		//Trap tile
		else if (mistery >= trapTileChanceInterval.x && mistery < trapTileChanceInterval.y) {
			RandomizeTrapTile();
			if(MissionController.Instance != null)
				MissionController.Instance.TrapActivated = true;
		} 
		//Dobule dice
		else if (mistery >= doubleDiceChanceInterval.x && mistery < doubleDiceChanceInterval.y) {
			DoubleDiceRoll();
		} 
		//Reverse
		else if (mistery >= reverseChanceInterval.x && mistery < reverseChanceInterval.y) {
			ReverseMovement();
		}
	}

	public override void LandAction ()
	{
		// Nothing happens while the player is invincible or when no PlayerDataController exists.
		if (PlayerDataController.Instance != null && !PlayerDataController.Instance.Invincible)//invincible
		{
			SoundFXManager.Play("BoardMistery");	
			SolveMystery();
		}
	}

	public void Start(){
		Vector3 pos = MysteryIcon.localPosition;
		// The icon is moved forward by depth: a depth of 3 gives z = -13.
		pos.z = -10f - depth;
		MysteryIcon.localPosition = pos;
	}
	
	/// <summary>
	/// Copies depth from the editor data and reapplies the icon offset. The cast expects
	/// MysteryTileMemberData.
	/// </summary>
	public override void EditRefresh(TileMemberData tmd ){
		MysteryTileMemberData mysteryTileMemberData = tmd as MysteryTileMemberData;
		depth = mysteryTileMemberData.Depth;
		Start();
	}
	
	/// <summary>
	/// In edit mode, each re-enable reapplies the depth offset by calling Start again.
	/// </summary>
	public void OnEnable(){
		if(inEditMode){
			Start();
		}
	}

	void TempFeedBack_DoubleDiceRoll(){
		string feedback = "DoubleDiceRoll";
		if(UIMenuManager.Instance != null)
			UIMenuManager.Instance.ShowFeedBackLabel(feedback.ToUpper());
	}
	
	void TempFeedBack_ReverseMovement(){
		string feedback = "ReverseMovement";
		if(UIMenuManager.Instance != null)
			UIMenuManager.Instance.ShowFeedBackLabel(feedback.ToUpper());
	}
}
