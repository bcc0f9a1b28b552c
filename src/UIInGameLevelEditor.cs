/*
 * Drives an in-game HUD of NGUI-style labels, a health fill sprite and a number pop-up, and tracks
 * player health with a timed shield. Each frame, Update ends an expired shield and, until a
 * GameGrid is found, searches for one. It then subscribes either to the grid's earthquake-time
 * event or to its limited-moves event, depending on the game type. OnDisable unsubscribes and
 * clears the grid so the next enable subscribes again.
 */
using UnityEngine;
using System.Collections.Generic;

public class UIInGameLevelEditor : MonoBehaviour 
{
	static UIInGameLevelEditor instance;
	/// <summary>
	/// Finds the scene instance on first access and caches it; stays null if none exists.
	/// </summary>
	public static UIInGameLevelEditor Instance
	{
		get
		{
			if ( instance == null )
				instance = GameObject.FindObjectOfType<UIInGameLevelEditor>(); 

			return instance;
		}
	}

	public UILabel feedbackLabel;
	public UILabel timedLabel;
	public UILabel coinsLabel;
	public UILabel healthLabel;
	public UISprite healthSprite;
	public UISelectNumberPopUp uiSelectNumberPopUp;

	GameGrid gameGrid;
	int coins = 0;
	bool shield;
	float shieldHealth;
	float shieldTime;
	float initShieldTime;
	float currShieldTime;


	float m_maxPlayerHealth = 100;
	float m_currentPlayerHealth = 100;

	void OnEnable()
	{
		feedbackLabel.text = string.Empty;
		timedLabel.text = string.Empty;
		coinsLabel.text = coins.ToString();
	}

	void OnDisable()
	{
		if ( gameGrid == null )
			return;

		
		gameGrid.OnUpdateEarhquakeTime -= HandleOnUpdateEarhquakeTime;
		
		gameGrid.OnUpdateLimitedMoves -= HandleOnUpdateLimitedMoves;

		// Because the reference is cleared, Update finds the grid and subscribes once more after
		// the next enable.
		gameGrid = null;
	}

	void OnDestroy()
	{
		if ( gameGrid == null )
			return;
		
		gameGrid.OnUpdateEarhquakeTime -= HandleOnUpdateEarhquakeTime;
		
		gameGrid.OnUpdateLimitedMoves -= HandleOnUpdateLimitedMoves;
	}

	void Update()
	{
		if ( shield ) 
		{
			currShieldTime = Time.time - initShieldTime;

			if ( currShieldTime >= shieldTime )
				shield = false;
		}

		// The grid is searched every frame until one is found; after that, handlers are attached
		// once per enable.
		if ( gameGrid != null )
			return;
		
		gameGrid = FindObjectOfType<GameGrid>();
		
		if ( gameGrid == null )
			return;
		

		if ( gameGrid.GameType == GameTypeEnum.Stamina )
		{
			gameGrid.OnUpdateEarhquakeTime += HandleOnUpdateEarhquakeTime;
		}
		else if ( gameGrid.GameType == GameTypeEnum.LimitedMoves )
		{
			gameGrid.OnUpdateLimitedMoves += HandleOnUpdateLimitedMoves;
			
			// Shows the current move count at once instead of waiting for the first event.
			HandleOnUpdateLimitedMoves( gameGrid.CurrentAmountOfMoves );
		}
	}

	public void OpenSelectNumberPopUp( List<int> numbers )
	{
		uiSelectNumberPopUp.Open( numbers );
	}

	public void UpdatePlayerHealth( float percent )
	{
		healthSprite.fillAmount = percent;
		healthLabel.text = ( percent * 100 ).ToString() + "%";
	}

	public void UpdateCoinsLabel( int coins )
	{
		// Adds to a running total, so callers pass a change, not the new count.
		this.coins += coins;
		coinsLabel.text = this.coins.ToString();
	}

	public void UpdateFeedbackLabel( string text )
	{
		feedbackLabel.text = text;
	}

	void HandleOnUpdateLimitedMoves (int moves)
	{
		timedLabel.text = moves.ToString() + "MOVES LEFT";
	}

	void HandleOnUpdateEarhquakeTime (string text)
	{
		timedLabel.text = text;
	}

	public void SetPlayerHealth( float p_health )
	{
		// Damage arrives as a negative value and drains the shield first; shield 10 and damage -25
		// leave shieldHealth at -15, so the shield ends and -15 reaches health.
		if ( p_health < 0 && shield )
		{
			shieldHealth += p_health;

			if ( shieldHealth <= 0 )
			{
				shield = false;
				p_health = shieldHealth;
			}
			else
			{
				return;
			}
		}
		

		m_currentPlayerHealth += p_health;
		
		// Keeps health within 0 to the maximum, so healing can't go above it.
		m_currentPlayerHealth = Mathf.Clamp( m_currentPlayerHealth, 0, m_maxPlayerHealth );
		
		if ( Instance != null )
			Instance.UpdatePlayerHealth( m_currentPlayerHealth / m_maxPlayerHealth );
		
		// At zero health the current scene is reloaded, restarting the level.
		if ( m_currentPlayerHealth <= 0 )
			Application.LoadLevel( Application.loadedLevelName );
	}

	public void SetShield( float shieldHealth, float shieldTime )
	{
		this.shieldHealth = shieldHealth;
		this.shieldTime = shieldTime;

		shield = true;

		initShieldTime = Time.time;
	}
}
