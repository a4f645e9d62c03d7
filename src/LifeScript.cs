using UnityEngine;

public class LifeScript : MonoBehaviour {
	
	public float maxLife = 100;
	
	public Transform background;
	public Transform bar;
	
	public float life;
	
	public Vector3 oscale;
	
	// Use this for initialization
	void Start () {
		
		life = maxLife;
		
		oscale = bar.transform.localScale;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void addLife(float l) {
		float olife = life;
		life += l;
		
		// Life stays within 0 to maxLife.
		if(life<0) {
			life = 0;
		} else if(life>maxLife) {
			life = maxLife;
		}
		
		// With maxLife 100, life 60 and oscale.x 2, the bar's x scale becomes 1.2.
		float cscale = life/maxLife * oscale.x;
		bar.localScale = new Vector3(cscale, oscale.y, 1);
		
		// The bar moves by the change that was kept after clamping.
		float dscale = (life-olife)/maxLife * oscale.x;
		
		bar.transform.localPosition += new Vector3(dscale*1.8f/2, 0, 0);
	}
}
