/*
 * Pop-up that can also switch a separate collider object on and off.
 */
using UnityEngine;

public class UIPopUpBlocker : UIPopUp{
	
	public GameObject 	planeCollider;
	
	public void ActivateBlocker(){
		planeCollider.SetActiveRecursively(true);
	}
	public void DesactivateBlocker(){
		planeCollider.SetActiveRecursively(false);
	}
	
}
