/*
 * Flashes a set of renderers for a given time: init arms a stop timer and a blink timer, and
 * Update toggles every listed renderer each timeBetweenBlinks seconds until the stop time passes.
 */
using UnityEngine;

public class BlinkScript : MonoBehaviour {

	public float timeBetweenBlinks = 0.1f;
	private float nextBlinkTime = 0;
	private float stopTime = 0;
	private bool isActive = false;
	public Renderer[] rendererList;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (isActive) {
			if (Time.time > nextBlinkTime)
			{
				for (int i=0; i<rendererList.Length; i++)
				{
					rendererList[i].enabled = !rendererList[i].enabled;
				}

				nextBlinkTime = Time.time + timeBetweenBlinks;
			}

			if (Time.time > stopTime)
			{
				isActive = false;

				// init renderers
				for (int i=0; i<rendererList.Length; i++)
				{
					// Forces every renderer back on, since an odd number of toggles would
					// otherwise leave some hidden.
					rendererList[i].enabled = true;
				}

				SendMessageUpwards("OnBlinkFinished", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void init(float time)
	{
		isActive = true;

		stopTime = Time.time + time;
		nextBlinkTime = Time.time + timeBetweenBlinks;
	}
}
