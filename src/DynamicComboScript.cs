/*
 * Shows a combo number as digit sprites that drift upward and fade out: init textures one
 * digitArray object per decimal digit from the chosen color folder, hides the rest, shifts xdigit
 * by the digit count and starts floating, then Update moves, fades and finally destroys the
 * object.
 */
using UnityEngine;

public class DynamicComboScript : MonoBehaviour {

	public GameObject[] digitArray;
	public GameObject xdigit;
	
	bool isFloating;
	
	float floatingSpeed = 1.0f;
	float life;
	
	int comboValue;
	
	int numDigits;
	
	string color;
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
		if(isFloating)
		{
			transform.position += new Vector3(0,Time.deltaTime*floatingSpeed,0);
			life -= Time.deltaTime*0.5f;
			
			// life starts at 0.75, already below 1, so fading begins at once and the object lasts
			// 1.5 seconds; the root, also returned by GetComponentsInChildren, is skipped by name.
			if(life < 1)
			{
				Transform[] children = this.GetComponentsInChildren<Transform>();
				foreach (Transform child in children)
				{
					if(child.transform.name != transform.name)
					{
						Color c = child.renderer.material.GetColor("_TintColor");
						child.renderer.material.SetColor("_TintColor",new Color(c.r,c.g,c.b,life));
					}
				}
			}
			
			if(life < 0)
				Destroy(gameObject);
		}
		
	}
	
	public void init(int combo, string c, float scale = 0.4f)
	{
		color = c;
		
		numDigits = 0;
		
		int tempCombo = combo;
		
		int[] digits = new int[digitArray.Length];
		
		// Digits come out least significant first, e.g. 305 gives 5, 0, 3 with numDigits 3; a
		// combo of 0 shows no digits, and combo must have at most digitArray.Length digits.
		while(tempCombo != 0)
		{
			digits[numDigits] = tempCombo % 10;
			numDigits++;	
			tempCombo /= 10;
		}
		
		for(int i=0; i<numDigits; i++)
		{
			GameObject digitObject = digitArray[i];
			
			digitObject.renderer.material.mainTexture = Resources.Load("Textures/GUI/numeros_" + color + "/" + digits[i]) as Texture;
			digitObject.renderer.enabled = true;
		}
		
		for(int i=numDigits; i<digitArray.Length; i++)
		{
			GameObject digitObject = digitArray[i];
			digitObject.renderer.enabled = false;
		}
		
		xdigit.transform.localPosition = new Vector3(1-numDigits*0.5f,
													 xdigit.transform.localPosition.y,
													 xdigit.transform.localPosition.z);
		
		makeFloat(0.15f);
		
		gameObject.transform.localScale = new Vector3(scale,scale,scale);
	}
	
	public void makeFloat(float speed)
	{
		floatingSpeed = speed;
		isFloating = true;
		life = 0.75f;
	}
}
