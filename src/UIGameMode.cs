using UnityEngine;

public class UIGameMode : MonoBehaviour {

	public static void DrawUI(ref bool p_showScrollView,ref Vector2 p_scrollPosition,ref int p_selected,GameTypeEnum[] p_gameMode)
	{
		Rect _referenceRect = new Rect(0,0,300,25);
		Rect _comboRect = new Rect(50,0,200,250);
		Rect _comboageRect = new Rect(250,0,25,25);

		Rect _scrollViewRect = new Rect(50,25,218,_comboRect.height);
		Rect _scrollRect = new Rect(0,0,200,25*p_gameMode.Length);
		string[] _names = new string[p_gameMode.Length];
		
		if (p_showScrollView)
		{
			// An open combo needs enough height so its list, which starts at y 25, fits
			// inside the group.
			_referenceRect.height = _scrollViewRect.y + _scrollViewRect.height;
		}
		
		//Names
		for (var i = 0;i<p_gameMode.Length;i++)
		{
			_names[i] = p_gameMode[i].ToString();
		}

		GUI.BeginGroup(_referenceRect);

		GenericDraw.DrawComboBox(_comboRect,_comboageRect,_scrollViewRect,_scrollRect,
		                         ref p_showScrollView,ref p_scrollPosition,ref p_selected,_names);

		GUI.EndGroup();

		//Also update the value in stagedata. THIS IS AN EASY HACK!
		StageEditorManager.Instance.StageData.KeyType = p_gameMode[p_selected];

		//Continue gametypes dependant UI

		StageEditorManager.Instance.GetDrawGameModeUI(new Rect(0,_referenceRect.y+_referenceRect.height+15,_referenceRect.width,0));
	}
}
