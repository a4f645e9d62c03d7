/*
 * Fades a renderer in over about one second: show() zeroes the _TintColor alpha and enables the
 * renderer, then each Update raises alpha by the frame time, clamped at 1, while keeping the
 * tint's RGB.
 */
using UnityEngine;

public class DotScript : MonoBehaviour {
	
	private bool isShowing;
	
	private float alpha;

	// Use this for initialization
	void Awake () {
		
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		
		if(isShowing)
		{
			if(alpha < 1)
			{
				alpha += Time.deltaTime;
				
				if(alpha > 1)
				{
					alpha = 1;
				}
				
				Color c = renderer.material.GetColor("_TintColor");
				renderer.material.SetColor("_TintColor", new Color(c.r, c.g, c.b, alpha));
			}
		}
	}
	
	public void show()
	{
		alpha = 0;
		
		Color c = renderer.material.GetColor("_TintColor");
		renderer.material.SetColor("_TintColor", new Color(c.r, c.g, c.b, alpha));
		
		isShowing = true;
		
		renderer.enabled = true;
	}
}
