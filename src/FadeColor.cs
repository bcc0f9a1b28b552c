/*
 * Cycles a TweenColor through m_colors in order. Each finished tween calls, by method name,
 * NextColor or NextColorContinuous, which starts the next tween. NextColor stops after the last
 * color, while NextColorContinuous wraps to index 0 and keeps going until Stop.
 */
using UnityEngine;

public class FadeColor : MonoBehaviour
{
	[SerializeField]
	private float m_duration;
	[SerializeField]
	private Color[] m_colors;
	
	private bool m_isPlaying;
	private int m_currentColor;

	[ContextMenu("Play")]
	public void Play()
	{
		m_isPlaying = true;
		m_currentColor = 0;
		InternalPlay("NextColor");
	}

	[ContextMenu("PlayContinuous")]
	public void PlayContinuous()
	{
		m_isPlaying = true;
		m_currentColor = 0;
		InternalPlay("NextColorContinuous");
	}

	[ContextMenu("Stop")]
	public void Stop()	
	{
		m_isPlaying = false;
		m_currentColor = 0;
	}
	
	private void InternalPlay( string p_methodToCallWhenFinished )
	{
		TweenColor tween = TweenColor.Begin( gameObject, m_duration, m_colors[m_currentColor] );
		tween.eventReceiver = gameObject;
		tween.callWhenFinished = p_methodToCallWhenFinished;
	}
	
	private void NextColor()
	{
		// Stop only clears m_isPlaying, so the running tween still finishes, and this check then
		// ends the chain.
		if (m_isPlaying)
		{
			m_currentColor++;
			if (m_currentColor < m_colors.Length)
			{
				InternalPlay( "NextColor" );
			}
		}
	}
	
	private void NextColorContinuous()
	{
		if (m_isPlaying)
		{
			m_currentColor++;
			if (m_currentColor >= m_colors.Length)
			{
				m_currentColor = 0;
			}
			InternalPlay( "NextColorContinuous" );
		}
	}
}
