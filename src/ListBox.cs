/*
 * Draws an immediate-mode dropdown: clicking the button opens a scrollable one-column selection
 * grid below it, and every call returns the selected option's text. The same instance must be
 * called on each OnGUI pass, because the open flag, selection and scroll position live in its
 * fields.
 */
using UnityEngine;

public class ListBox
{
    bool done = false;
    bool openList = false;

    Rect listRect;

    int selectedOption = 0;

    Vector2 scrollPosition = Vector2.zero;
    GUIStyle listStyle;
    GUIContent[] listContent;
    public string List(Rect rect, string buttonTitle, GUIContent[] listContent2,GUIStyle listStyle2, int listID)
    {
        listStyle =listStyle2;
        listContent =listContent2;
        if (GUI.Button(rect, buttonTitle))
        {
            // The control ID is only used in the debug log.
            var controlID = GUIUtility.GetControlID(FocusType.Passive);
            Debug.Log(GUIUtility.hotControl + " " + controlID + " " + listID);
            // The list starts one row height below the button's top and spans one row per option.
            listRect = new Rect( rect.x,rect.y+listStyle.CalcHeight(listContent[0], 1),rect.width, listStyle.CalcHeight(listContent[0], 1)*listContent.Length);
            openList = true;
        }

        // A mouse-up seen while open sets done, and the following call closes the list, so
        // choosing an item or clicking elsewhere both close it.
        if (done)
        {
            openList = false;
            done = false;
        }

        if (openList)
        {
            if (Event.current.type == EventType.MouseUp)
            {
                if (!done)
                {
                    done = true;
                }
                else
                {
                    Event.current.Use();
                }
            }
            // The backing button and the area are four rows tall whatever the option count, so
            // longer lists scroll.
            GUI.Button(new Rect(listRect.x, listRect.y, listRect.width, listStyle.CalcHeight(listContent[0], 1)*4), string.Empty);
			
			GUILayout.BeginArea(new Rect(listRect.x, listRect.y, listRect.width, listStyle.CalcHeight(listContent[0], 1)*4));
			
			// Scrollbable list
			scrollPosition = GUILayout.BeginScrollView(scrollPosition);
			
			// Grid
			int tmpSelectedOption = GUILayout.SelectionGrid(selectedOption, listContent, 1, listStyle);
			if (tmpSelectedOption != selectedOption)
			{
				selectedOption = tmpSelectedOption;
			}
			
			GUILayout.EndScrollView();
			
			GUILayout.EndArea();
        }
        // Returns the selection even while closed; listContent must be non-empty, since row 0 is
        // also used for every height.
        return listContent[selectedOption].text;
    }
}
