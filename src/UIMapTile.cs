/*
 * Drives one stage button on a map. It takes its id from its object name and registers with its
 * UIMapScreen. It then enables or disables its button and blinks a child FadeColor when told to.
 */
using UnityEngine;

public class UIMapTile : MonoBehaviour
{
	public int id;
	public bool isBoss;

	public UIMapScreen mapScreen;

	private UIButton buttonComponent;

	private FadeColor myFadeColor;

	private void Awake()
	{
		// The id is the object name after its first four characters, so "Tile12" gives 12. A name
		// that is not numeric there makes Convert.ToInt32 throw.
		id = System.Convert.ToInt32(gameObject.name.Substring(4));
		buttonComponent = GetComponent<UIButton>();
		if(mapScreen != null)
		{
			mapScreen.RegisterTile(this);
		}

		myFadeColor = GetComponentInChildren<FadeColor>();
	}

	private void OnEnable()
	{
		// A tile that becomes active again starts out still until updateMapData marks it to blink.
		StopBlink();
	}

	public void onClick(GameObject GO)
	{
		// Boss tiles only log a message and do not select a stage.
		if(isBoss)
		{
			Debug.Log("IsBoss Tile Activation...");
		}
		else
		{
			mapScreen.onTileClicked(id);
		}
	}

	public void disable()
	{
		buttonComponent.isEnabled = false;
	}

	public void enable()
	{
		buttonComponent.isEnabled = true;
	}

	public void StartBlink()
	{
		if(myFadeColor == null) return;

		myFadeColor.gameObject.SetActive(true);
		myFadeColor.PlayContinuous();

	}

	public void StopBlink()
	{
		if(myFadeColor == null) return;
		
		myFadeColor.gameObject.SetActive(false);
		myFadeColor.Stop();
	}
}
