/*
 * Base pop-up that turns its GameObject and children on and off. Open raises OnPopUpOpened, Close
 * raises OnPopUpClosed, and Hide raises nothing. A call that would not change the active state
 * returns early.
 */
using UnityEngine;

public class UIPopUp : MonoBehaviour {
	
	public event System.Action<UIPopUp> OnPopUpOpened;
	public event System.Action<UIPopUp> OnPopUpClosed;
	
	public virtual void Open(){
		if(gameObject.active){
			return;
		}
		
		gameObject.SetActiveRecursively(true);
		
		if(OnPopUpOpened != null){
			OnPopUpOpened(this);	
		}
	}
	
	public virtual void Hide(){
		
		if(!gameObject.active){
			return;
		}
		
		gameObject.SetActiveRecursively(false);
		
	}
	
	public virtual void Close(){
		
		if(!gameObject.active){
			return;
		}
		
		gameObject.SetActiveRecursively(false);
		
		if(OnPopUpClosed != null){
			OnPopUpClosed(this);
		}
	}
	
}
