/*
 * Drives an alien made of two sprites, arms and head, which always play the same animation
 * together. Start begins Idle, and Update tries a Blink every three seconds. playAnimation ignores
 * every request while Lose is showing. It also refuses to go back to Idle from Win1, Win2, Win3,
 * Time or Error.
 */
using UnityEngine;

public class AlienScript : MonoBehaviour
{
	public Sprite arms;
	public Sprite head;

	private float nextBlinkTime;
	private float timeBetweenBlinks = 3.0f;
	
	void Start()
	{
		playAnimation ("Idle", string.Empty);
		nextBlinkTime = Time.time + timeBetweenBlinks;
	}

	void Update()
	{
	
		// Blink plays at 10 fps only when the head is in Idle. The timer is reset either way.
		if ( Time.time > nextBlinkTime) {
			
			string currentAnim  = head.GetComponent<Sprite>().currentAnimation;
			
			if(currentAnim == "Idle") {
				playAnimation ("Blink", "Idle", 10);
			}
			
			nextBlinkTime = Time.time + timeBetweenBlinks;
			
		}
	}
	/// <summary>
	/// Plays the alien animation.
	/// </summary>
	/// <param name="animName">Animation name.</param>
	/// <param name="nextAnimName">Next animation name.</param>
	public void playAnimation(string animName, string nextAnimName, int fps = 0 ) {
		string currentAnim = head.GetComponent<Sprite>().currentAnimation;

		if (currentAnim == "Lose" ) return;
		if (animName == "Idle" && (currentAnim == "Win1" || currentAnim == "Win2" ||currentAnim == "Win3"
                                   || currentAnim == "Time" || currentAnim == "Error")) {
			return;
		}
        Debug.Log("Animation: " + animName + ", " + currentAnim);

        // From these animations the one being left is passed as the animation to return to, so
        // nextAnimName is ignored. For example, Blink started from Idle returns to Idle.
        if (currentAnim == "Affraid" || currentAnim == "Idle" || currentAnim == "Win1" || currentAnim == "Win2" || currentAnim == "Win3" || currentAnim == "Time")
        {
            arms.Play(animName, currentAnim, fps);
            head.Play(animName, currentAnim, fps);
        }
        else
        {
            arms.Play(animName, nextAnimName, fps);
            head.Play(animName, nextAnimName, fps);
        }
		
	}
}
