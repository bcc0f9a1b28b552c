/*
 * Static immediate-mode GUI helpers that each draw a labelled box plus one control and return that
 * control's result. Each has an overload that applies one GUIStyle to the box and its control.
 * They keep no state: the combo box's open flag, scroll offset and selection live in the caller's
 * ref variables, which must persist across frames while these are called from OnGUI.
 */
using UnityEngine;

public class GenericDraw : MonoBehaviour 
{		
	public static bool DrawPopUpMessage( Rect p_rectBox, Rect p_rectButton, string p_message )
	{
		GUI.Box( p_rectBox, p_message	);
		// True only on the frame OK is clicked; the caller decides when to stop drawing the popup.
		bool ok = GUI.Button( p_rectButton, "OK" );
		return ok;
	}
	
	public static bool DrawPopUpMessage( Rect p_rectBox, Rect p_rectButton, string p_message, GUIStyle p_style )
	{
		GUI.Box( p_rectBox, p_message, p_style );
		bool ok = GUI.Button( p_rectButton, "OK", p_style );
		return ok;
	}

	public static void DrawComboBox( Rect p_rectBox, Rect p_rectButton, 
	                                 Rect p_rectVisibleScrollView, Rect p_rectScrollView, ref bool p_showScrollView,
	                                 ref Vector2 p_scrollPosition, ref int p_selected, string[] p_texts )
	{
		// p_selected indexes p_texts directly, so it must be in range and the array non-empty.
		GUI.Box( p_rectBox, p_texts[p_selected]	);
		if ( GUI.Button( p_rectButton, "v"	) )
		{
			p_showScrollView = !p_showScrollView;
		}
		if (p_showScrollView)
		{
			p_scrollPosition = GUI.BeginScrollView( p_rectVisibleScrollView, p_scrollPosition, p_rectScrollView);
            // One column at the scroll content's origin, so the items share the content height:
            // 100 pixels and 4 texts gives 25 each. Picking an item leaves the list open.
            p_selected = GUI.SelectionGrid( new Rect( 0,0, p_rectBox.width, p_rectScrollView.height  ), p_selected, p_texts, 1 );  
			GUI.EndScrollView();
		}
	}
	
	public static void DrawComboBox( Rect p_rectBox, Rect p_rectButton, 
	                                 Rect p_rectVisibleScrollView, Rect p_rectScrollView, ref bool p_showScrollView,
	                                 ref Vector2 p_scrollPosition, ref int p_selected, string[] p_texts, GUIStyle p_style  )
	{
		GUI.Box( p_rectBox, p_texts[p_selected], p_style );
		if ( GUI.Button( p_rectButton, "V", p_style ) )
		{
			p_showScrollView = !p_showScrollView;
		}
		if (p_showScrollView)
		{
			p_scrollPosition = GUI.BeginScrollView( p_rectVisibleScrollView, p_scrollPosition, p_rectScrollView);
            // The style reaches the items but not the scroll view itself.
            p_selected = GUI.SelectionGrid( new Rect( 0,0, p_rectBox.width, p_rectScrollView.height  ), p_selected, p_texts, 1, p_style  );  
			GUI.EndScrollView();
		}
	}
	
	public static string DrawBoxPlusTextField( Rect p_rectBox, Rect p_rectTextField, 
	                                           string p_stringBox, string p_stringTextField  )
	{
		GUI.Box( p_rectBox, p_stringBox	);
		// The caller must keep the returned text and pass it back next frame, or typed edits are
		// lost.
		string textToBeReturned = GUI.TextField( p_rectTextField, p_stringTextField );
		return textToBeReturned;
	}
	
	public static string DrawBoxPlusTextField( Rect p_rectBox, Rect p_rectTextField, 
	                                           string p_stringBox, string p_stringTextField, GUIStyle p_style )
	{
		GUI.Box( p_rectBox, p_stringBox, p_style );
		string textToBeReturned = GUI.TextField( p_rectTextField, p_stringTextField, p_style );
		return textToBeReturned;
	}
}
