/*
 * Shows the life count as a label and as a row of sprites, with one sprite enabled per life up to
 * the list's length. It spawns a gain effect on newly filled slots and a loss effect on emptied
 * ones. m_lastLivesCount holds the count from the previous call, seeded from PlayerDataController
 * on enable, so which effects play depends on that earlier value.
 */
using UnityEngine;
using System.Collections.Generic;

public class UILives : MonoBehaviour 
{
	#region Serialize Fields

	[SerializeField]
	private List<UISprite> m_lives = new List<UISprite>();
	
	[SerializeField]
	private UILabel m_livesText;
	
	[SerializeField]
	private FXLife m_fxWinLife;

	[SerializeField]
	private FXLifeLose m_fxLifeLose;

	private ParticleSystem m_fxLoseLifeInGame;
	#endregion

	private int m_lastLivesCount;

	/// <summary>
	/// Raises the enable event.
	/// </summary>
	void OnEnable() 
	{
		m_lastLivesCount = PlayerDataController.Instance.CurrentLives;
	}

	/// <summary>
	/// Set the specified quantidade de lives.
	/// </summary>
	/// <param name="p_currentLives">Quantidade de lives.</param>
	/// <param name="p_useFx">Flag para usar ou nao o fx.</param>
	public void SetLives(int p_currentLives, bool p_useFx) 
	{
		if (m_livesText != null)
		{
			m_livesText.text = p_currentLives.ToString();
		}

		foreach (var sprite in m_lives) 
		{
			sprite.enabled = false;
		}

		// Lives beyond the sprite list still show in the label but get no sprite. The gain effect
		// fires only at indices at or above the previous count, so going from 2 to 4 lives plays
		// it on slots 2 and 3.
		for (int i = 0; i < p_currentLives; i++) 
		{
			if (i >= m_lives.Count) 
			{
				break;
			}

			if (p_useFx)
			{
				if (i > m_lastLivesCount - 1)
				{	
					UseFx(m_lives[i].transform.parent);
				}
			}

			m_lives[i].enabled = true;
		}

		// UseFxLifeLose
		for (int i = p_currentLives; i < m_lives.Count && i < m_lastLivesCount; i++)
		{
			UseFxLifeLose(m_lives[i].transform.parent);
		}

		// This is stored only after both loops so each call compares against the previous count.
		// For example, going from 4 lives to 1 plays the loss effect on slots 1 to 3.
		m_lastLivesCount = p_currentLives;
	}
	
	public void SetLives(int p_currentLives) 
	{
		SetLives(p_currentLives, false);
	}

	[ContextMenu("Test")]
	void Test()
	{
		SetLives(5, true);
	}

	/// <summary>
	/// Controla a ativacao do fx.
	/// </summary>
	private void UseFx(Transform p_transform)
	{
		if (m_fxWinLife == null)
		{
			return;
		}

		FXLife l_fx = (GameObject.Instantiate(m_fxWinLife.gameObject) as GameObject).GetComponent<FXLife>();
		l_fx.Play(p_transform);
	}

	private void UseFxLifeLose(Transform p_transform)
	{
		if (m_fxLifeLose == null)
		{
			return;
		}

		FXLifeLose l_fx = (GameObject.Instantiate(m_fxLifeLose.gameObject) as GameObject).GetComponent<FXLifeLose>();
		l_fx.transform.parent = p_transform;
		l_fx.transform.localScale = Vector3.one;
		l_fx.transform.localPosition = Vector3.zero;

		l_fx.Play();
	}

	[ContextMenu("TestUseFxLifeLose")]
	void TestUseFxLifeLose()
	{
		UseFxLifeLose(m_lives[0].transform);
	}
}
