/*
 * Gives an object a brief squash. Play tweens its scale to the Awake scale multiplied by
 * targetScale, and when that tween finishes it calls SquashOut to tween back. The Test
 * context-menu action sends Play to every object tagged Player.
 */
using UnityEngine;

public class Squash : MonoBehaviour {
 
    public float squashInDuration = 0.06f;
    public float squashOutDuration = 0.08f;
    public Vector3 targetScale = new Vector3(1,0.9f,1);
    Vector3 initScale;

    void Awake()
    {
        initScale = transform.localScale;
    }
    
    [ContextMenu("Test")]
    void Test()
    {
         GameObject[] array = GameObject.FindGameObjectsWithTag("Player");

            foreach(GameObject go in array)
            {
                go.SendMessage("Play");
            }
    }

    public void Play()
    {
        Vector3 scale = Vector3.Scale(initScale, targetScale);
        TweenScale tween = TweenScale.Begin(gameObject, squashInDuration, scale);
        tween.eventReceiver = gameObject;
        tween.callWhenFinished = "SquashOut";
    }
    void SquashOut()
    {
        TweenScale tween = TweenScale.Begin(gameObject, squashOutDuration, initScale);
    }
}
