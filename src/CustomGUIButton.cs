using UnityEngine;

//Extends what a GUI.Button() is capable of.
public class CustomGUIButton : MonoBehaviour {
	//Pre-conditions: None.
	
	//Post-conditions: None.	
	//Other notes: If a sound is provided, it will be played when the button is pressed.
	public static bool GUIButton(Rect rect, string soundName, string text, GUIStyle guiStyle)
	{
		// The click sound plays from Audio/FX while the layout variant uses Audio/SFX, so the same
		// name may load from different folders.
		if(GUI.Button(rect, text, guiStyle))
		{
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX,
				Resources.Load("Audio/FX/" + soundName) as AudioClip,
				false);
			return true;
		}
		
		return false;
	}
	
	/// <summary>
	/// Same as GUIButton but uses automatic layout; the options go straight to GUILayout.Button.
	/// </summary>
	public static bool GUILayoutButton(string soundName, string text, GUIStyle guiStyle, params GUILayoutOption[] options)
	{
		if(GUILayout.Button(text, guiStyle, options))
		{
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX,
				Resources.Load("Audio/SFX/" + soundName) as AudioClip,
				false);
			return true;
		}
		
		return false;
	}
}
