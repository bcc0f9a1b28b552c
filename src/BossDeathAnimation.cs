/*
 * Plays the boss death sequence when a health decrease arrives while BossAnimation reports the
 * boss dead. The camera focuses on the boss and smoke plays, then Update fades the sprite to
 * black. Timed Invokes then flash the sprite white, swap it for the tombstone and play the
 * tombstone animation. OnEnable resets the boss sprite and hides the tombstone so the sequence can
 * run again.
 */
using UnityEngine;

public class BossDeathAnimation : MonoBehaviour
{
    public tk2dSprite m_bossSprite;
    public tk2dSprite m_tombStoneSprite;
    public ParticleSystem m_deathSmokeParticle;

	
    public float m_fadingSpeed;
    public float m_timeToSwitchSptrites;
    
    private float m_fadingAmmount;
    private Color m_bossInitialColor;

    private bool m_animateBossDeath;

    void Start()
    {
        m_bossInitialColor = m_bossSprite.color;
        m_animateBossDeath = false;
    }


    void OnEnable()
    {
        m_bossSprite.gameObject.SetActive(true);
        m_bossSprite.renderer.material.SetFloat("_White", 0);

        m_tombStoneSprite.gameObject.SetActiveRecursively(false);
        
        m_fadingAmmount = 0;

        m_bossSprite.color = Color.white;
        m_bossInitialColor = m_bossSprite.color;

        m_animateBossDeath = false;

        // Subscribed on each enable and removed in OnDisable, so this component reacts only while
        // it is enabled.
        GetComponent<BossHealth>().OnHealthDecrease += OnHeathDecrease;
    }

    void OnDisable()
    {
        GetComponent<BossHealth>().OnHealthDecrease -= OnHeathDecrease;
    }

    void Update()
    {
        if (m_animateBossDeath)
        {
            // The fade takes 1 / m_fadingSpeed seconds; for example, a speed of 0.5 reaches black
            // after 2 s.
            m_fadingAmmount += Time.deltaTime * m_fadingSpeed;
            SpriteColorFadeToBlack();

            if (m_fadingAmmount >= 1)
            {
                m_animateBossDeath = false;
                Invoke("SpriteWhiteTwincle", 0.5f);
            }
        }
    }

    void PlaySmokeParticle()
    {
		BossController.Instance.StartBossDeathAnimation(m_bossSprite.transform);

        m_deathSmokeParticle.Play();
        m_animateBossDeath = true;
    }

    void OnHeathDecrease()
    {
        if ( GetComponent<BossAnimation>().IsDead )
            PlaySmokeParticle();
    }
    
    void SpriteColorFadeToBlack()
    {
        m_bossSprite.color = Color.Lerp(m_bossInitialColor, Color.black, m_fadingAmmount);
    }

    void SpriteWhiteTwincle()
    {
        m_bossSprite.renderer.material.SetFloat("_White", 1);
        
        Invoke("DesactivateBossSprite", m_timeToSwitchSptrites);
    }

    void DesactivateBossSprite()
    {
        m_bossSprite.gameObject.SetActiveRecursively(false);
        m_tombStoneSprite.gameObject.SetActiveRecursively(true);

		// One second after the swap, the tombstone's animator starts playing.
		Invoke("PLayTombStoneAnimation" , 1);
    }

	void PLayTombStoneAnimation()
	{
		m_tombStoneSprite.GetComponent<tk2dSpriteAnimator>().Play();
	}


}
