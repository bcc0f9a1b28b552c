/*
 * Base class for board tile members: empty PassingAction, LandAction and EditRefresh hooks that
 * subclasses override, plus shared sprite swapping and particle effect playback.
 */
using UnityEngine;

public class TileMember : MonoBehaviour {
	
	public tk2dSprite sprite;
	public bool inEditMode;
	public ParticleSystem fx;
	public Vector3 fxPosition;
	protected ParticleSystem fxInGame;

	public void ChangeSpriteCollection(tk2dSpriteCollectionData p_newSpriteCollection)
	{
		if (sprite != null && p_newSpriteCollection != null)
		{
			// Keeps the current sprite id, so the same frame is shown from the new collection.
			sprite.SetSprite(p_newSpriteCollection, sprite.spriteId);
		}
	}
	
	public virtual void PassingAction(){
	}

	public virtual void LandAction(){
	}
	
	public virtual void EditRefresh(TileMemberData tmd){
	}
	
	protected virtual void PlayFX()
	{
		if (fx == null)
		{
			return;
		}
		if (fxInGame == null)
		{
			// The effect is created once and reused on later calls. DisableFX hides it again after
			// one duration.
			fxInGame = GameObject.Instantiate(fx) as ParticleSystem;
			fxInGame.transform.parent = transform;
			fxInGame.transform.localPosition = fxPosition;
		}
		fxInGame.gameObject.SetActive(true);
		fxInGame.Play();
		this.Invoke("DisableFX", fxInGame.duration);
	}
	
	protected virtual void DisableFX()
	{
		fxInGame.gameObject.SetActive(false);
	}
}
