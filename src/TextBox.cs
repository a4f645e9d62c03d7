/*
 * Shows one modal pop-up at a time, described by a Hashtable of layout keys, and reports the
 * user's choice through static events. NewBox, run as a coroutine, waits until no pop-up is
 * pending, stores the layout and the start and final rectangles, then sets createBox and waiting.
 * OnGUI on a TextBox component in the scene draws whatever that static state describes. The box
 * grows from the start to the final rectangle, and dialog contents appear once it settles. A
 * button press, a reactive click or an elapsed lifetime clears createBox and waiting, releasing
 * the next queued NewBox.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class TextBox : MonoBehaviour
{
	private const int MARGIN = 0; 
	private Rect box;
	private int guiDepth;
	private int posInArray;
	private static UnityEngine.GUISkin skin;
	/// <summary>
	/// NewBox resets this to 5 unless the layout has "speed", which must be a boxed int or the
	/// unboxing cast throws.
	/// </summary>
	private static int speed = 0;
	private static float lifetime = 0;
	/// <summary>
	/// Pixel rectangles as (xMin, yMin, xMax, yMax); startBoxCoord moves toward finalBoxCoord each
	/// frame while the box grows.
	/// </summary>
	public  static Vector4 startBoxCoord;
	private static Vector4 finalBoxCoord;
	/// <summary>
	/// createBox says a pop-up is drawn; waiting holds back later NewBox calls until the current
	/// pop-up is answered or times out.
	/// </summary>
	public static bool createBox = false;
	public static bool endCreatingBox = false;
	public static bool waiting = false;
	public static int optionSelected = 0;   
	/// <summary>
	/// Read by OnGUI every frame, so each key must hold the exact type its cast below expects.
	/// </summary>
	public static Hashtable layout;
    /// <summary>
    /// The same list object as the layout's "checkboxValues", so toggles edit the caller's list in
    /// place and that list is what gets reported.
    /// </summary>
    private static List<bool> valuesList;
    private static Vector2 scrollPosition = Vector2.zero;

    public delegate void ClosedHandler(bool value);
    public delegate void ButtonHandler(string value);
    public delegate void CheckboxHandler(List<bool> value);

    public static event ClosedHandler ReturnClosed;
    public static event ButtonHandler ReturnButton;
    public static event CheckboxHandler ReturnCheckboxValues;


    /// <summary>
    /// Funtion to create the coordinates of the box from the raw values.
    /// </summary>
    /// <param name="boxRawCoord">coordinates in percent</param>
    /// <returns>Vector4 coordinates of the areas in the screen</returns>
    private static Vector4 CreateBoxCoord(Vector4 boxRawCoord)
	{
		// Percentages are truncated to whole numbers, then integer division rounds down: 25
		// percent of an 800-pixel width gives 800*25/100 = 200.
		int xMin = (int)boxRawCoord.x;
		int yMin = (int)boxRawCoord.y;
		int xMax = (int)boxRawCoord.z;
		int yMax = (int)boxRawCoord.w;

		xMin = Screen.width * xMin / 100;
		xMax = Screen.width * xMax / 100;

		yMin = Screen.height * yMin / 100;
		yMax = Screen.height * yMax/ 100;

		return new Vector4(xMin, yMin, xMax, yMax);
	}


	void OnGUI()
	{
		GUI.skin = skin;
		if (createBox == true)
		{			
			GUI.depth = guiDepth;

			// Growth counts as finished once the two rectangles lie within 0.3 of each other as
			// four-component vectors; endCreatingBox then stays set until createBox is cleared.
			if (Vector4.Distance (startBoxCoord, finalBoxCoord) < 0.3f)
			{
				endCreatingBox = true;
			}                       
			// Dims the whole screen behind the pop-up with a translucent grey texture.
			GUI.color = new Color(.25f,.25f,.25f,.45f);
			GUI.DrawTexture(new Rect( 0, 0, Screen.width, Screen.height ), Resources.Load("PlatformResources/Textures/GUI/128/box_grey") as Texture2D); //fondo
			GUI.color = Color.white;


			PopUpCreator();

			// Unless "ignore" is set, mouse events are used up so later GUI code does not receive
			// them; with "reactive" true, any click instead dismisses the pop-up and reports
			// "popUpCancelled".
			if (!layout.ContainsKey("ignore"))
			{
				switch( Event.current.type )
				{ 
					case EventType.mouseDown:
					case EventType.mouseUp:
					case EventType.mouseDrag:

						Event.current.Use ();
						if (!layout.ContainsKey ("reactive"))
						{
							Event.current.Use ();
						}
						else if ((bool)layout ["reactive"])
						{
							returnButton ("popUpCancelled");
							createBox = false;
							waiting = false;
						}
						break;
				}
			}
		}
		else
		{
			// Reset so the next pop-up grows again from its start rectangle.
			endCreatingBox = false;
		}
	}


	/// <summary>
	/// Funtion to create the popup.
	/// </summary>
	private void PopUpCreator()
	{
		if (!endCreatingBox)
		{
			// Moves a fraction speed times PlatformGUI.deltaTime of the remaining gap; with speed
			// 5 and a frame time of 0.02 that is a tenth per frame, so the box slows as it nears
			// the final size.
			startBoxCoord = Vector4.Lerp (startBoxCoord, finalBoxCoord, speed * PlatformGUI.deltaTime);
			box = Rect.MinMaxRect (startBoxCoord.x, startBoxCoord.y, startBoxCoord.z, startBoxCoord.w);
		}
		else
		{
			box = Rect.MinMaxRect (finalBoxCoord.x, finalBoxCoord.y, finalBoxCoord.z, finalBoxCoord.w);
		}
		if (layout.ContainsKey("transparentImage"))
		{
			Texture2D im = (Texture2D)layout["transparentImage"];
			GUI.DrawTexture(box, im);
		}
		if (layout.ContainsKey("listBox"))
		{
			if (layout.ContainsKey("header"))
			{
				// The header sits in a strip one tenth of the screen tall directly above the box.
				GUILayout.BeginArea (new Rect (box.x, box.y-(0.1f*Screen.height), box.width, (0.1f*Screen.height)),GUI.skin.FindStyle("Header"));
				string header = (string) layout["header"];
				if (PlatformGUI.GetLandScape())
				{
					GUILayout.Label (header, GUI.skin.FindStyle("LabelHeaderPopUpLandScape"));
				}
				else
				{
					GUILayout.Label (header, GUI.skin.FindStyle("LabelHeaderPopUp"));
				}
				GUILayout.FlexibleSpace ();
				GUILayout.EndArea ();
			}
			GUILayout.BeginArea (box, (layout.ContainsKey("header")) ? GUI.skin.box: GUI.skin.button);			
			GUILayout.BeginVertical ();
            scrollPosition = GUILayout.BeginScrollView(scrollPosition, (layout.ContainsKey("header")) ? GUI.skin.scrollView : GUI.skin.label);
            scrollPosition = LangText.DragFunction(scrollPosition);
            string[] buttonArray = (string[])layout["listBox"];
			// List rows use the "ListBox" style, and at most 15 are drawn, starting at the row the
			// scroll offset reaches.
			buttons (buttonArray, GUI.skin.FindStyle("ListBox"), true, 0, 15);
			GUILayout.EndScrollView ();
			GUILayout.EndVertical ();
			GUILayout.EndArea ();

		}
		else
		{
			if (layout.ContainsKey ("header"))
			{
				GUILayout.BeginArea (new Rect (box.x, box.y-(Screen.height * 0.1f), box.width, (Screen.height * 0.1f)),GUI.skin.FindStyle("Header"));
				string header = (string)layout ["header"];
				if (PlatformGUI.GetLandScape())
				{
					GUILayout.Label (header, GUI.skin.FindStyle("LabelHeaderPopUpLandScape"));
				}
				else
				{
					GUILayout.Label (header, GUI.skin.FindStyle("LabelHeaderPopUp"));
				}
				GUILayout.FlexibleSpace ();
				GUILayout.EndArea ();
			}
			GUILayout.BeginArea (box, GUI.skin.box);
			GUILayout.BeginHorizontal ();
			if (layout.ContainsKey("leftImage"))
			{
				Texture2D im = (Texture2D)layout["leftImage"];
				GUILayout.Box(im, GUILayout.ExpandWidth(false));
			}
			// Dialog contents wait until growth ends; until then only a blank label is drawn
			// inside the box.
			if (endCreatingBox == true)
			{
				GUILayout.BeginVertical();
				if (layout.ContainsKey("buttonsMenu"))
				{
					GUILayout.BeginHorizontal ();
					GUILayout.FlexibleSpace ();
					GUILayout.BeginVertical ();
					GUILayout.FlexibleSpace ();
					string[] buttonArray = (string[]) layout["buttonsMenu"];
					buttonsMenu(buttonArray, GUI.skin.button, box);
					GUILayout.FlexibleSpace ();
					GUILayout.EndVertical ();
					GUILayout.FlexibleSpace ();
					GUILayout.EndHorizontal ();
				}
				if (layout.ContainsKey("mainText"))
				{
					string lineText = (string)layout["mainText"];
                    // The main text scrolls through LangText.LongText, which keeps its own static
                    // scroll position.
                    LangText.LongText(lineText);
                }
				if (layout.ContainsKey("linkText"))
				{
					GUILayout.FlexibleSpace ();
					string lineText = (string)layout["linkText"];
					// A link press reports its own text as the button name but leaves the pop-up
					// open.
					if(GUILayout.Button(lineText, GUI.skin.FindStyle("LinkWeb")))
					{
						returnButton(lineText);
					}
					GUILayout.FlexibleSpace ();
				}
				if (layout.ContainsKey("checkboxes"))
				{
					List<string> checkboxList = (List<string>)layout["checkboxes"];
					// Needs "checkboxValues" as well, with at least as many labels as values.
					checkBoxes(valuesList, checkboxList);


				}
				GUILayout.FlexibleSpace ();
				GUILayout.BeginHorizontal();
				if (layout.ContainsKey("buttons"))
				{
					string[] buttonArray = (string[]) layout["buttons"];
					buttons (buttonArray, GUI.skin.button);
				}
				GUILayout.EndHorizontal ();
				GUILayout.EndVertical ();
			}
			else
			{
				GUILayout.Label(" ");
			}
			if (layout.ContainsKey("rightImage"))
			{
				Texture2D im = (Texture2D)layout["rightImage"];
				GUILayout.Box(im, GUILayout.ExpandWidth(false));
			}
			GUILayout.EndHorizontal ();
			GUILayout.EndArea ();
		}
	}
	

	/// <summary>
	/// Must be started as a coroutine; "finalSize" is required and, like "startSize", is given in
	/// screen percentages.
	/// </summary>
	public static IEnumerator NewBox(Hashtable layoutTable)
	{
		while (waiting)
		{
			yield return null;
		}
		layout = layoutTable;

		lifetime  = 0;

		speed = 5;

		Vector4 finalSize = (Vector4)layout["finalSize"];
		// The start defaults to the final size, so without "startSize" the box appears at full
		// size at once.
		Vector4 startSize = (Vector4)layout["finalSize"];

		if (layout.ContainsKey("GUIskin"))	
		{
			skin = (GUISkin)layout["GUIskin"];
		}

		if (layout.ContainsKey("startSize"))	
		{
			startSize = (Vector4)layout["startSize"];  //en tantos por ciento
		}			

		startBoxCoord = CreateBoxCoord(startSize);
		finalBoxCoord = CreateBoxCoord(finalSize);

		if (layout.ContainsKey("speed"))
		{
			speed = (int)layout["speed"];
		}
		if (layout.ContainsKey("checkboxValues"))
		{
			valuesList = (List<bool>)layout["checkboxValues"];
		}
        if (layout.ContainsKey("listBox"))
        {
            scrollPosition = Vector2.zero;
            if (layout.ContainsKey("listBoxStart"))
            {
                // Scrolls so the matching entry sits two rows below the top; the last match wins,
                // and with no match row 0 is used. A match at index 5 with 40-pixel rows gives a y
                // offset of 40 * 3 = 120.
                string[] buttonArray = (string[])layout["listBox"];
                float index = 0;
                for (int i = 0; i < buttonArray.Length; i++)
                {
                    if (buttonArray[i] == (string)layout["listBoxStart"])
                    {
                        index = i;
                    }
                }
                GUIContent content = new GUIContent(buttonArray[(int)index]);
                scrollPosition = new Vector2(0,(GUI.skin.FindStyle("ListBox").CalcHeight(content, Screen.width) + GUI.skin.FindStyle("ListBox").margin.bottom) * (index-2));
                Debug.LogWarning(scrollPosition);
            }
        }
		waiting = true;
		createBox = true;

		// Timed pop-ups close themselves and report "popUpClosed", unless another pop-up has taken
		// their place meanwhile. Without "lifetime", waiting stays set until the box is answered.
		if (layout.ContainsKey("lifetime"))
		{
			lifetime = (float)layout["lifetime"];
			yield return new WaitForSeconds(lifetime);
			if (layout == layoutTable)
			{
				waiting = false;
				createBox = false;
				returnButton("popUpClosed");
			}
		}
	}


	private static void returnClosed(bool closedState)
	{
		if (ReturnClosed != null)
        {
            ReturnClosed(closedState);
        }
	}

    /// <summary>
    /// Besides button captions, OnGUI and NewBox send the names "popUpCancelled" and "popUpClosed"
    /// through here.
    /// </summary>
    private static void returnButton(string buttonName)
	{
        if (ReturnButton != null)
        {
            ReturnButton(buttonName);
        }
    }

    private static void returnCheckboxValues(List<bool> checkboxValues)
    {
        if (ReturnCheckboxValues != null)
        {
            ReturnCheckboxValues(checkboxValues);
        }
    }

	/// <summary>
	/// List rows keep their style's height while dialog buttons are one tenth of the screen tall;
	/// any press reports and closes the pop-up.
	/// </summary>
	private static void buttons(string[] buttonArray, GUIStyle style, bool listBox = false, int posIni = 0, int len = 8)
	{
        GUIContent content = new GUIContent("asd");
        // Row height is measured once from the "ListBox" style with sample text; rows must really
        // be this tall for the spacers to line up with the scroll offset.
        float itemHeight = GUI.skin.FindStyle("ListBox").CalcHeight(content, Screen.width) + GUI.skin.FindStyle("ListBox").margin.bottom;
        // Only list rows that are visible are drawn. Empty spacer buttons above and below stand in
        // for the skipped rows so the scroll length stays right. For example, a scroll of 100 at a
        // row height of 40 starts at row 2. Dialog buttons are not scrolled.
        posIni = (listBox) ? (int)(scrollPosition.y / itemHeight) : posIni;
        int posEnd = posIni + len;

        if (posEnd > buttonArray.Length)
        {
            posEnd = buttonArray.Length;
        }
        if (posIni > 0)
        {
            GUILayout.Button(string.Empty, style, GUILayout.Height(itemHeight * posIni));
        }
        for (int i = posIni; i < posEnd; i++)
        {
            if ((listBox) ? GUILayout.Button(buttonArray[i], style) : GUILayout.Button(buttonArray[i], style, GUILayout.Height(Screen.height * 0.1f)))
            {
                returnButton(buttonArray[i]);
                // Checkbox values are reported after the button name, so ReturnButton handlers run
                // first.
                if (layout.ContainsKey("checkboxValues"))
                {
                    returnCheckboxValues(valuesList);
                }
                // Clearing both flags hides the box and lets the next waiting NewBox go ahead.
                createBox = false;
                waiting = false;
            }
        }
        if (posEnd != buttonArray.Length)
        {
            GUILayout.Button(string.Empty, style, GUILayout.Height(itemHeight * (buttonArray.Length - posEnd)));
        }
	}

	private static void buttonsMenu(string[] buttonArray, GUIStyle style, Rect box)
	{
		int length = buttonArray.Length;

		for (int i = 0; i < length; i++)
		{
			// Menu buttons span 70 percent of the box width and 5 percent of the screen height.
			if (GUILayout.Button(buttonArray[i], style, GUILayout.Width(box.width * 0.7f), GUILayout.Height(Screen.height * 0.05f)))
			{
				returnButton(buttonArray[i]);					
                if (layout.ContainsKey("checkboxValues"))
                {
                    returnCheckboxValues(valuesList);
                }
                createBox = false;
				waiting = false;					
			}
		}
	}

	private static void checkBoxes(List<bool> valuesList, List<string> checkboxList)
	{
		// The loop follows the value count, so each value needs a label at the same index.
		for (int i = 0; i < valuesList.Count; i++)
		{
			valuesList[i]=GUILayout.Toggle(valuesList[i], checkboxList[i]);
		}

	}
}
