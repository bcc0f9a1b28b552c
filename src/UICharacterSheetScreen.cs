/*
 * Shows the CharacterSheet singleton's attribute totals and free stat points, refreshing all of
 * them each time the screen is enabled. Each Set method raises one attribute through its
 * capitalised property and then redraws both that attribute's field and the stat point field.
 * Display values are read from the lowercase fields, while changes go through the properties.
 * Pressing the 1 key adds a stat point and redraws its count.
 */
using UnityEngine;

public class UICharacterSheetScreen : UIScreen
{
	public AttributeField attribAttack; // total attack attrib
	public AttributeField attribDefense; // total defense attrib
	public AttributeField attribHealth; // total health attrib
	public AttributeField attribCritical; // total critical attrib
	public AttributeField attribAgility;  // total agility attrib
	public AttributeField attribStatPoints; // available points

	
	/// <summary>
	/// Runs on every enable, so values changed while the screen was hidden show up when it reopens.
	/// </summary>
	void OnEnable()
	{
		// display character attribs
		attribAttack.UpdateTextValue(CharacterSheet.Instance.attack.ToString());
		attribDefense.UpdateTextValue(CharacterSheet.Instance.defense.ToString());
		attribHealth.UpdateTextValue(CharacterSheet.Instance.health.ToString());
		attribCritical.UpdateTextValue(CharacterSheet.Instance.critical.ToString());
		attribAgility.UpdateTextValue(CharacterSheet.Instance.agility.ToString());
		attribStatPoints.UpdateTextValue(CharacterSheet.Instance.StatPoints.ToString());
	}


	void Update()
	{
		// GetKeyDown fires once per press, so holding the key adds only one point.
		if (Input.GetKeyDown(KeyCode.Alpha1))
		{
			CharacterSheet.Instance.StatPoints++;
			attribStatPoints.UpdateTextValue(CharacterSheet.Instance.StatPoints.ToString());
		}
	}

	

	private void SetAttack()
	{
		Debug.Log("SetAttack");
		// The increment goes through the Attack property, while the label reads the attack field;
		// the stat point label is redrawn as well so both fields show the sheet after the change.
		CharacterSheet.Instance.Attack++;
		attribAttack.UpdateTextValue(CharacterSheet.Instance.attack.ToString());
		attribStatPoints.UpdateTextValue(CharacterSheet.Instance.StatPoints.ToString());
	}



	private void SetDefense()
	{
		Debug.Log("SetDefense");
		CharacterSheet.Instance.Defense++;
		attribDefense.UpdateTextValue(CharacterSheet.Instance.defense.ToString());
		attribStatPoints.UpdateTextValue(CharacterSheet.Instance.StatPoints.ToString());
	}



	private void SetHealth()
	{
		Debug.Log("SetHealth");
		CharacterSheet.Instance.Health++;
		attribHealth.UpdateTextValue(CharacterSheet.Instance.health.ToString());
		attribStatPoints.UpdateTextValue(CharacterSheet.Instance.StatPoints.ToString());
	}



	private void SetCritical()
	{
		Debug.Log("SetCritical");
		CharacterSheet.Instance.Critical++;
		attribCritical.UpdateTextValue(CharacterSheet.Instance.critical.ToString());
		attribStatPoints.UpdateTextValue(CharacterSheet.Instance.StatPoints.ToString());
	}



	private void SetAgility()
	{
		Debug.Log("SetAgility");
		CharacterSheet.Instance.Agility ++;
		attribAgility.UpdateTextValue(CharacterSheet.Instance.agility.ToString());
		attribStatPoints.UpdateTextValue(CharacterSheet.Instance.StatPoints.ToString());
	}
}
