/*
 * Pop-up type that adds nothing to UIPopUp's open, hide and close behavior.
 */
using UnityEngine;

public class UIShopPopUp : UIPopUp{
	
}
