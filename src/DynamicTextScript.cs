/*
 * Pops in a label sprite loaded by name: init shrinks it to 15% of its scale, Update grows it
 * until it passes 175%, then, when fading is on, lowers its alpha and destroys it 1.5 seconds
 * later; nothing happens before init.
 */
using UnityEngine;

public class DynamicTextScript : MonoBehaviour {
	
	float alpha = 0.5f;
	float lifeTime = 1.5f;
	float destroyTime;
	
	bool isInitialized;
	bool isStarting;
	
	float scale;
	Vector3 oscale;
	
	public bool hasToFadeOut = true;
	
	void Start () {
	}
	
	void Update () {
		
		if(!isInitialized)
			return;
		
		if(isStarting)
		{
			scale += Time.deltaTime*3.5f;
			transform.localScale = new Vector3(oscale.x*scale,
											   oscale.y*scale,
											   oscale.z*scale);
			
			// Growing at 3.5 per second from 0.15 takes about 0.46 seconds; the lifetime countdown
			// starts only once it ends.
			if(scale > 1.75f)
			{
				isStarting = false;
				destroyTime = Time.time+lifeTime;
			}
		}
		else if(hasToFadeOut)
		{
			alpha -= Time.deltaTime*0.5f;
			
			Color c = renderer.material.GetColor("_TintColor");
			renderer.material.SetColor("_TintColor",new Color(c.r,c.g,c.b,alpha));
			
			if(Time.time > destroyTime)
			{
				Destroy(gameObject);
			}
		}
	}
	
	public void init(string name, bool fade = true)
	{
		isInitialized = true;
		isStarting = true;
		hasToFadeOut = fade;
		
		renderer.material.mainTexture = Resources.Load("Textures/GUI/Labels/" + name) as Texture;
		
		oscale = transform.localScale;
		scale = 0.15f;
		
		transform.localScale = new Vector3(oscale.x*scale,
										   oscale.y*scale,
										   oscale.z*scale);
	}
}
