using UnityEngine;

/// <summary>
/// Holds the combo multiplier and shows it as "x" plus the number, blank at 1 or below.
/// </summary>
public class ComboScript : MonoBehaviour {
	
	TextMesh text;
	
	public int multiplier = 1;

	// Use this for initialization
	void Awake () {
		text = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Must run after Awake, since it writes to the cached TextMesh.
	/// </summary>
	public void setMultiplier(int mult)
	{
		multiplier = mult;
		if(multiplier > 1)
		{
			text.text = "x" + multiplier;
		}
		else
		{
			text.text = string.Empty;
		}
			
	}
	
	public void addMultiplier(int mult)
	{
		setMultiplier(multiplier+mult);
	}
}
