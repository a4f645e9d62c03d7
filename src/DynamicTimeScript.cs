/*
 * Shows a floating time value: init puts one texture chosen by the whole number on the value
 * object, sets the uniform scale and starts a slow drift; Update moves it up, fades its children
 * and destroys it.
 */
using UnityEngine;

public class DynamicTimeScript : MonoBehaviour {

	public GameObject value;
	
	public int timeValue;
	
	bool isFloating;
	
	float floatingSpeed = 1.0f;
	float life;
	
	string color;
	
	void Start () {
	}
	
	void Update () {
	
		if(isFloating)
		{
			transform.position += new Vector3(0,Time.deltaTime*floatingSpeed,0);
			// From 0.75 at 0.25 per second, life runs out after three seconds, fading the whole
			// time since it starts below 1.
			life -= Time.deltaTime*0.25f;
			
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
	
	public void init(int time, string c, float scale = 0.4f)
	{
		color = c;
		
		timeValue = time;
		
		value.renderer.material.mainTexture = Resources.Load("Textures/GUI/numeros_" + color + "/" + time) as Texture;
		
		value.renderer.enabled = true;
		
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
