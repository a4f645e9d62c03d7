/*
 * Pulses the object's uniform scale along a sine wave between 1 and 2 after startBeating is
 * called, then snaps it back to 1.
 */
using UnityEngine;

public class BeatEffectScript : MonoBehaviour {
	
	bool isBeating;
	float beat;
	float scale;
	
	void Start () {
	
	}
	
	void Update () {
		
		if(isBeating)
		{
			beat += Time.deltaTime*10;
			
			// At 10 radians per second this ends after about 0.94 seconds.
			if(beat > Mathf.PI*3)
			{
				isBeating = false;
				transform.localScale = new Vector3(1,1,1);
			}
			else
			{
				scale = Mathf.Sin(beat);
				scale = (scale+1)/2;
				transform.localScale = new Vector3(1+scale,1+scale,1+scale);
			}
		}
		
	}
	
	public void startBeating()
	{
		beat = 0;
		scale = 0;
		
		isBeating = true;
	}
}
