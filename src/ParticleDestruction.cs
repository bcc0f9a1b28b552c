/*
 * Destroys its own game object once the attached particle system's start lifetime has passed,
 * counting from Start.
 */
using UnityEngine;

public class ParticleDestruction : MonoBehaviour {

    float timer;

	// Use this for initialization
	void Start () {
	timer = GetComponent<ParticleSystem>().startLifetime;
    Invoke("DestroyParticle",timer);
	}

	
    void DestroyParticle()
    {
       Destroy(gameObject); 
    }
}
