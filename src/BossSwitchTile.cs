/*
 * One-shot switch: OnEnable shows the on sprite and front button, and the first landing turns both
 * off and sends SwitchActivated with this object to messageTarget; the current sprite name serves
 * as the switch state.
 */
using UnityEngine;

public class BossSwitchTile : TileMember {
	
	public GameObject messageTarget;
	public GameObject FrontButton;

	void OnEnable()
	{
		sprite.SetSprite("tileSwitchOn");
		FrontButton.SetActiveRecursively(true);
	}

	public override void LandAction()
	{
		//Returns if the switch is not active
		if (this.sprite.GetCurrentSpriteDef().name != "tileSwitchOn")
			return;

		SoundFXManager.Play("BoardSwitch");
		FrontButton.SetActiveRecursively(false);
		sprite.SetSprite("tileSwitchOff");
		Debug.Log("Activating Switch...");
		this.messageTarget.SendMessage("SwitchActivated", this.gameObject, SendMessageOptions.RequireReceiver);
	}

}
