/*
 * Stores an integer in time and shows it as text on the object's TextMesh through setValue.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class Text3D : MonoBehaviour {

	public TextMesh text;
	public int time = 1;

	void Awake () {
		text = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setValue(int t)
	{
		time = t;
		text.text = t.ToString();
	}
}
