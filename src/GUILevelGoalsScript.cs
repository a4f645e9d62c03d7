using UnityEngine;

public class GUILevelGoalsScript : MonoBehaviour {

    public TextMesh text;
    // Use this for initialization
    void Start () {
	}
	
	/// <summary>
	/// The text field must be assigned beforehand, or this throws a NullReferenceException.
	/// </summary>
	public void init (string t) {
        text.text = t;
    }
}
