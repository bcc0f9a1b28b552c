/*
 * Plays the visual effects of a game stone: a squash, a sideways stretch that fades the sprite to
 * white and transparent, a twinkling bomb countdown that ends in an explosion, a stone explosion
 * with smoke, and a periodic shake. Public methods start an effect, and Update advances the fade,
 * the bomb twinkle and the shake using frame time. Scale effects go through TweenScale relative to
 * the scale captured in Awake. Particles spawn at the sprite and get an FXDestroyer lifetime. Both
 * explosions finish by sending DestroyGameStoneEndAnimation to the GameStone component, and every
 * public method besides ShakeStone first calls ShakeStone(false).
 */
using UnityEngine;

public class GeneralAnimations : MonoBehaviour {

    public float squashInDuration = 0.06f;
    public float squashOutDuration = 0.08f;
    public float sideStretchInDuration = 0.2f;
    public float sideStretchOutDuration = 0.01f;
    public float sideStretchFinalAlfa = 0.3f;
    public float shakeDinamicFrequency;
    public float shakeDelayFrequency;
    public float shakeBetweenTimer;
    public Vector3 shakeAmmount;
    public Vector3 squashScale = new Vector3(1,0.9f,1);
    public Vector3 sideStretchScale = new Vector3(2,0.5f,1);
    public Vector3 explosionScale = new Vector3(1.2f,1.2f,1.2f);
    public GameObject mySprite;
    public ParticleSystem disappear_Shine;
    public ParticleSystem bomb;
    public ParticleSystem smoke;
    Vector3 initScale;
    Vector3 spriteInitPosition;
    bool setColorDisappear;
    bool setColorBomb;
    bool setCanShake;
    bool twinkle;
    float timeCounterDisappear; //We are interpolating alfa to 0%
    float timeCounterBomb;
    public float twinkleRate; 
    public TweenScale currentTween = new TweenScale();

    float auxDinamicFrequency;
    float auxDelayFrequency;
    int twinkleCounter;

    void Awake()
    {
        initScale = transform.localScale;
        spriteInitPosition = mySprite.transform.localPosition;
        setColorDisappear = false;
        setColorBomb = false;
    }

    void Update()
    {
        if(setColorDisappear)
        {
            // The flag clears once the counter reaches 1, but SetAlfa still runs once more in that
            // frame.
            if(timeCounterDisappear >= 1f)
                setColorDisappear = false;
                       
            // The counter is normalised by the duration, and the stop test compares it with 1;
            // SetAlfa clamps anything past 1.
            SetAlfa(timeCounterDisappear += Time.deltaTime/sideStretchInDuration);
        }

        if(setColorBomb)
        {
            // After three twinkles the bomb explodes; BombTwinkleController still runs in that
            // frame.
            if(twinkleCounter >= 3)
                {
                    setColorBomb = false;
                    ExplodeBomb();
                }

            BombTwinkleController(timeCounterBomb += Time.deltaTime);
        }


        if(setCanShake)
            CanShake();    
    }

    void ToAnimation(GameObject objectToScale, Vector3 toScale, float timeIn)
    {
        // The target is relative to the scale captured in Awake, even when another object is
        // tweened: with initScale (2,2,2) and squashScale (1,0.9,1) the tween goes to (2,1.8,2).
        Vector3 finalScale = Vector3.Scale(initScale,toScale);
        TweenScale tween = TweenScale.Begin(objectToScale,timeIn,finalScale); 
        currentTween = tween;
        currentTween.eventReceiver = this.gameObject;
    }
    /// <summary>
    /// For the first shakeBetweenTimer seconds of each cycle, the sprite jumps to plus or minus
    /// shakeAmmount every shakeDinamicFrequency seconds; the sign flip makes the offset alternate.
    /// It then rests at its start position until auxDelayFrequency reaches shakeDelayFrequency,
    /// which restarts the cycle.
    /// </summary>
    void CanShake()
    {
           auxDelayFrequency+=Time.deltaTime;
           if(auxDelayFrequency<shakeBetweenTimer)
           {
                 auxDinamicFrequency+=Time.deltaTime;
              if(auxDinamicFrequency>=shakeDinamicFrequency)
                 {
                  auxDinamicFrequency = 0f;
                  mySprite.transform.localPosition = spriteInitPosition + shakeAmmount;
                  shakeAmmount*= -1f;
                 }
           }
           else
           {
             if(auxDelayFrequency>=shakeDelayFrequency) auxDelayFrequency=0;
             else mySprite.transform.localPosition = spriteInitPosition;
           }
    }
    void SetAlfa(float timer)
    {
        timer = Mathf.Clamp01(timer);

        Color color = mySprite.GetComponent<tk2dSprite>().color;
        // Alpha falls 1.5 times as fast as the timer and reaches 0 two-thirds of the way through:
        // at timer 0.5 alpha is 0.25, and past 2/3 it drops below zero.
        color.a = 1-(timer*1.5f);
        mySprite.GetComponent<tk2dSprite>().color = color;    

        float timerBright = timer;
        // The white amount is full a third of the way in; timer 0.2 gives 0.6.
        timerBright = Mathf.Clamp01(timerBright*3);
        mySprite.renderer.material.SetFloat ("_White", timerBright);	
    }
    void SquashOut()
    {
        TweenScale tween = TweenScale.Begin(gameObject,squashOutDuration,initScale);
    }
    void InstantiateParticle(ParticleSystem particle, float lifeTimer)
    {
        ParticleSystem aux = GameObject.Instantiate(particle,mySprite.transform.position,particle.transform.localRotation) as ParticleSystem;
        aux.Play();
        aux.gameObject.AddComponent<FXDestroyer>();
        aux.GetComponent<FXDestroyer>().StartLifeTime(lifeTimer);
    }

    void BombTwinkleController(float timer)
    {
            // With twinkleRate 1, the counter of 1 set by PlayBombExplosion flashes on the first
            // frame; twinkleRate then becomes 0.9 and the flash clears 0.45 seconds later. The
            // shortened rate is kept in the field.
            if(timer>=twinkleRate)
            { 
            twinkleRate*=0.9f;
            twinkleCounter++;
            timeCounterBomb = 0;
            mySprite.renderer.material.SetFloat ("_White", 1f);	 
            Invoke("BombTwinkle",twinkleRate*.5f);
            }
    }
    void BombTwinkle()
    {
        if(mySprite != null)
       mySprite.renderer.material.SetFloat ("_White", 0f);	 
    }
    void StoneExplosionParticle()
    {
        InstantiateParticle(smoke, smoke.startLifetime);
           Invoke("DestroyBomb",0.1f); 
    }
    void ExplodeBomb()
    {
        InstantiateParticle(bomb, 0.5f);
        Invoke("DestroyBomb",0.4f);
        // The sprite is destroyed at once and the GameStone is told 0.4 seconds later; BombTwinkle
        // checks mySprite for null in case a flash-off is still scheduled.
        Destroy(mySprite.gameObject);
    }
    void DestroyBomb()
    {
        gameObject.GetComponent<GameStone>().SendMessage("DestroyGameStoneEndAnimation");
    }
    //Methods called by other classes.
    public void PlayBombExplosion()
    {
       ShakeStone(false);
     setColorBomb = true;
     timeCounterBomb = 1f;
    }
    
    public void  PlatStoneExplosion()
    {
        ShakeStone(false);
        Invoke("StoneExplosion",0.5f);
    }
    public void StoneExplosion()
    {
        ShakeStone(false);
        ToAnimation(mySprite,explosionScale,0.1f);
        Invoke("StoneExplosionParticle",0.05f);
    }
    public void PlaySquash()
    {
        ShakeStone(false);
        ToAnimation(gameObject,squashScale,squashInDuration);
        // Set after ToAnimation so the new tween calls SquashOut when it finishes, returning to
        // the Awake scale.
        currentTween.callWhenFinished = "SquashOut";
    }
    public void PlaySideStretch()
    {
           ShakeStone(false);
           InstantiateParticle(disappear_Shine, disappear_Shine.startLifetime);
        ToAnimation(mySprite.gameObject,sideStretchScale,sideStretchInDuration);
        timeCounterDisappear = 0;
        // The fade in Update is paced by the same sideStretchInDuration as the stretch tween, so
        // the two finish together.
        setColorDisappear = true;
    }
    public void Delay()
    {
            ShakeStone(false);
            Invoke("PlaySideStretch",1f);
    }
    public void ShakeStone(bool p_shake)
    {
        // Stopping resets both shake timers and the sprite's position; starting leaves them as
        // they are.
        if(!p_shake) 
        {
            auxDinamicFrequency = 0f;
            auxDelayFrequency = 0f;
            if(mySprite != null)
            mySprite.transform.localPosition = spriteInitPosition;
        }
        setCanShake = p_shake;
    }

    [ContextMenu("TesteShake")]
    void TesteShake()
    {
        ShakeStone(true); 
    }
}
