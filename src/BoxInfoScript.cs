using UnityEngine;

public class BoxInfoScript : MonoBehaviour {

	//Texts
	public TextMesh levelText;
	public TextMesh starText;
	public TextMesh petText;

	// Use this for initialization
	void Start () {}
	
	// Update is called once per frame
	void Update () {}

	/// <summary>
	/// Totals are fixed: 11 levels, 33 stars (three per level) and one pet.
	/// </summary>
	public void setInfo(int levels, int stars, int pets)
	{
		this.levelText.text = levels + " / 11";
		this.starText.text = stars + " / 33";
		this.petText.text = pets + " / 1";
	}
}
