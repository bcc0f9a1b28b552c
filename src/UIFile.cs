/*
 * Draws the File tab: a world name field, load and save name fields, buttons to load, save, start
 * a new level, reload assets and play, and two popups below them. The name strings and the
 * invalid-board flag belong to UIEditorManager and come in by ref, so edits persist across GUI
 * calls, while the save-success popup state is static here. Loading replaces StageData and then
 * calls UIEditorManager.onStageLoaded so the panel and editors resync. Returns the group rect,
 * which grows while a popup is shown.
 */
using UnityEngine;

public class UIFile : MonoBehaviour {

	private static bool m_saveSuccess  = false;
	private static float m_saveSuccessInitTime = 0f;
	private static float m_saveSuccessCurrentTime = 0f;
	/// <summary>
	/// The save popup hides itself once this many seconds of Time.time have passed since the save.
	/// </summary>
	private static float m_saveSuccessTime = 20f;
	
	public static Rect DrawUI(ref string p_loadArchiveName,ref string p_saveArchiveName,ref bool p_drawInvalidBoard,ref string p_worldName)
	{
		Vector2 _referenceRectSize = new Vector2(100,25);
		Vector2 _textFieldAndButtonSize = new Vector2(200,25);
		Rect _inconsistenceBoardReferenceRect = new Rect(0,0,300,100);
        // Six 25-high button rows give 150; a visible popup adds 100 for a total of 250.
        Rect _rect = new Rect(0, 0, 300, _referenceRectSize.y * 6);
        if (p_drawInvalidBoard || m_saveSuccess)
        {
        	_rect.height += _inconsistenceBoardReferenceRect.height;
        }
		
		GUI.BeginGroup(_rect);
		
		GUI.Box(new Rect(0,0,_rect.width,_rect.height),string.Empty);
		
		p_worldName = GenericDraw.DrawBoxPlusTextField(new Rect(0,0,_referenceRectSize.x,_referenceRectSize.y),new Rect(_referenceRectSize.x,0, _textFieldAndButtonSize.x,_textFieldAndButtonSize.y)
			,"WorldName",p_worldName);
		
		#region LoadXML.
		if (GUI.Button(new Rect(0,_referenceRectSize.y,_referenceRectSize.x,_referenceRectSize.y),"LoadXML") 
			&& AssetManager.Instance!=null && StageEditorManager.Instance!=null)
		{
			// Old layers are cleared before the new data is assigned; onStageLoaded then sets the
			// loaded layers.
			StageEditorManager.Instance.GameBoardEditor.ClearAllLayers();
			StageEditorManager.Instance.StageData = AssetManager.Instance.LoadStageFromFile(p_loadArchiveName);

			UIEditorManager.Instance.onStageLoaded();
			
			// The save target follows the loaded key so a following save overwrites the file that
			// was loaded.
			p_saveArchiveName = p_loadArchiveName;
		}
		
		p_loadArchiveName = GUI.TextField(new Rect(_referenceRectSize.x,_referenceRectSize.y,_textFieldAndButtonSize.x,_textFieldAndButtonSize.y),p_loadArchiveName);
		#endregion
		#region SaveXML.
		if (GUI.Button(new Rect(0,_referenceRectSize.y*2,_referenceRectSize.x,_referenceRectSize.y),"SaveXML") 
			&& AssetManager.Instance!=null && StageEditorManager.Instance!=null)
		{
			// The world name text is copied into the stage only when saving, not on every edit.
			StageEditorManager.Instance.StageData.worldName = p_worldName;
			
			// Only a successful save starts the popup timer; a failed save leaves the popup
			// hidden.
			m_saveSuccess = AssetManager.Instance.SaveStage(p_saveArchiveName,StageEditorManager.Instance.StageData);
			if (m_saveSuccess)
			{
				m_saveSuccessInitTime = Time.time;
			}
		}
		
		p_saveArchiveName = GUI.TextField(new Rect(_referenceRectSize.x,_referenceRectSize.y*2,_textFieldAndButtonSize.x,_textFieldAndButtonSize.y),p_saveArchiveName);
		#endregion
		#region NewLevel. 

		if (GUI.Button(new Rect(0,_referenceRectSize.y*3,_referenceRectSize.x,_referenceRectSize.y),"NewLevel") 
			&& StageEditorManager.Instance!=null)
		{
			//Save previous
			StageEditorManager.Instance.StageData.worldName = p_worldName;
			// The current stage is first saved under the save name, ignoring the result, and then
			// the board and grid are emptied to 0 by 0.
			AssetManager.Instance.SaveStage(p_saveArchiveName,StageEditorManager.Instance.StageData);



			StageEditorManager.Instance.ResizeBoard(new Index(0,0));
			StageEditorManager.Instance.GameBoardEditor.ClearAllLayers();
			StageEditorManager.Instance.ResizeGrid(new Index(0,0));

		}
		#endregion 

		#region Reload assets
		if (GUI.Button(new Rect(0,_referenceRectSize.y*4,_referenceRectSize.x,_referenceRectSize.y),"ReloadAssets") 
		    && AssetManager.Instance!=null)
		{
			AssetManager.Instance.ReloadAllExternalAssets();		
		}
		#endregion

		#region Play.

		if (GUI.Button(new Rect(0,_referenceRectSize.y*5,_referenceRectSize.x,_referenceRectSize.y),"Play") 
			&& StageEditorManager.Instance!=null)
		{
			// The stage is saved before play starts.
			AssetManager.Instance.SaveStage(p_saveArchiveName,StageEditorManager.Instance.StageData);
			StageEditorManager.Instance.Play();
		}
		#endregion

        #region Invalid board element sprite inconsistence.
        if (p_drawInvalidBoard)
        {
            // The popup sits below the six rows at y 150 with its 100-wide button centred at the
            // bottom: x 300/2-50 = 100, y 150+75 = 225.
            if (GenericDraw.DrawPopUpMessage(new Rect(_inconsistenceBoardReferenceRect.x, _referenceRectSize.y * 6, _inconsistenceBoardReferenceRect.width, _inconsistenceBoardReferenceRect.height)
                , new Rect(_inconsistenceBoardReferenceRect.x + _inconsistenceBoardReferenceRect.width / 2 - _referenceRectSize.x / 2, _referenceRectSize.y * 6 + (_inconsistenceBoardReferenceRect.height - _referenceRectSize.y), _referenceRectSize.x, _referenceRectSize.y), "Inconsistent Board or Grid.\nCheck Doors, Locks and Keys.\nCheck StartTile and EndTile."))
            {
                p_drawInvalidBoard = false;
            }
        }
		#endregion
		#region Save Successfull 
		if (m_saveSuccess)
		{
			// Elapsed time since the save; the popup closes on a click or once it reaches 20
			// seconds.
			m_saveSuccessCurrentTime = Time.time-m_saveSuccessInitTime;
			
			if (GenericDraw.DrawPopUpMessage(new Rect(_inconsistenceBoardReferenceRect.x, _referenceRectSize.y * 6, _inconsistenceBoardReferenceRect.width, _inconsistenceBoardReferenceRect.height)
			                                , new Rect(_inconsistenceBoardReferenceRect.x + _inconsistenceBoardReferenceRect.width / 2 - _referenceRectSize.x / 2, _referenceRectSize.y * 6 + (_inconsistenceBoardReferenceRect.height - _referenceRectSize.y), _referenceRectSize.x, _referenceRectSize.y)
			                                , "\n\nSave was successful  !!!") || m_saveSuccessCurrentTime>=m_saveSuccessTime)
			{
				m_saveSuccess = false;
			}
		}
		#endregion

		GUI.EndGroup();

		return _rect;
	}

	/// <summary>
	/// Single 300 by 25 button shown in place of the File tab while the editor is hidden, returning
	/// to the editor.
	/// </summary>
	public static Rect DrawBackToEditorUI()
	{
		Rect _rect;
		Rect _rectReference = new Rect(0,0,300,25);
		
		_rect = new Rect(0,0,300,_rectReference.height);
		
		GUI.BeginGroup(_rect);
		
		if (GUI.Button(new Rect(_rectReference.x,_rectReference.y,_rectReference.width,_rectReference.height),"BackToEditor") 
			&& StageEditorManager.Instance!=null)
		{
			StageEditorManager.Instance.BackToEditor();
		}
		
		GUI.EndGroup();
		
		return _rect;
	}
}
