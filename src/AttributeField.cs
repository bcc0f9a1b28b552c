/*
 * Shows a labelled attribute, updating its value text mesh on demand.
 */
using UnityEngine;

public class AttributeField:MonoBehaviour{
	public tk2dTextMesh attributeName;
	public tk2dTextMesh attributeValue;
	public void UpdateTextValue(string attTextValue){
		attributeValue.text = attTextValue;
		// Commit rebuilds the text mesh so the new value is displayed.
		attributeValue.Commit();
	}
}
