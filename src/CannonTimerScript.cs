/*
 * Counts down the time a player has to fire and shows the last seconds as digits. When time runs
 * out, it sends TimerFinished with the cannon's current aim. A new ball restarts the countdown and
 * a shot stops it.
 */
using UnityEngine;

public class CannonTimerScript : MonoBehaviour {
	
	public int timerMaxValue = 5;
	
	private float timer;
	
	private bool isStopped = true;
	
	private int lastValue;
	
	public Transform cannon;
	
	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if(!isStopped) {
			timer -= Time.deltaTime;
			
			if(timer < 0) {
				
				isStopped = true;
				SendMessage("TimerFinished", new Vector2(cannon.up.x, cannon.up.y), SendMessageOptions.DontRequireReceiver);
				
			} else {
				
				// Rounds up, so with timerMaxValue 5 the digit 3 appears once the timer reaches
				// 3.0 (about 2 s in), then 2 and 1, each with the sound.
				int currentValue = Mathf.CeilToInt(timer);
				
				if(currentValue!=lastValue && (currentValue <= 3)) {
					
					AudioManager.SetAudioPlay (AudioManager.SoundType.SFX, Resources.Load ("Audio/SFX/100_123SoltarBola") as AudioClip, false);

					transform.FindChild("Timer").renderer.enabled = true;
					transform.FindChild("Timer").renderer.material.mainTexture = Resources.Load("Textures/GUI/numeros_azul/"+currentValue) as Texture;
					
					lastValue = currentValue;
				}
			}
		}
	}
	
	public void startTimer() {
		timer = timerMaxValue;
		// -1 matches no digit, so the first digit after a restart always shows.
		lastValue = -1;
		isStopped = false;
		
		transform.FindChild("Timer").renderer.enabled = false;
	}
	
	public void CannonEnabled() {
		startTimer();
	}
	
	public void HasShotBall() {
		stopTimer();
	}
	
	public void stopTimer() {
		isStopped = true;
		transform.FindChild("Timer").renderer.enabled = false;
	}
}
