/*
 * Reveals a TextMesh string like a typewriter at ten characters per second after init, then shows
 * the whole text and sends OnReadingFinished upward.
 */
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class ReadableText : MonoBehaviour {
	
	private TextMesh textMesh;
	
	private string text;
	
	private int length;

	private string currentText;
	
	private float currentLength;
	
	private bool isInitialized;

	// Use this for initialization
	void Start () {
		textMesh = GetComponent<TextMesh>();
	}
	
	// Update is called once per frame
	void Update () {
	
		if(isInitialized)
		{
			// After 0.35 s currentLength is 3.5, so 3 characters show; once it passes length, the
			// full text is set and the message is sent again every frame.
			currentLength += Time.deltaTime*10f;
			
			if(currentLength <= length)
			{
				currentText = text.Substring(0, (int)currentLength);
				
				textMesh.text = currentText;
			}
			else
			{
				textMesh.text = text;
				
				SendMessageUpwards("OnReadingFinished", SendMessageOptions.DontRequireReceiver);
			}
		}
	}
	
	public void init(string t)
	{
		isInitialized = true;
		
		Debug.Log("init");
		
		text = t;
		
		length = t.Length;
		
		currentText = string.Empty;
		
		currentLength = 0;
	}
	
	public void end()
	{
		currentLength = length;
		
		textMesh.text = text;
	}
}
