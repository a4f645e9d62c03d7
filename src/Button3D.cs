/*
 * A clickable 3D button that shows the on texture when clicked and returns to off and active after
 * 0.25 s. Pressed is true only in the frame of the click.
 */
using UnityEngine;
using System.Collections;


[RequireComponent (typeof(BoxCollider))]
public class Button3D : MonoBehaviour {
	
	public Texture2D off;
	public Texture2D on;
	
	public bool Pressed;
	public bool isActive = true;

	public string audioName = "320_clickMenu";

	void Update() {
		
		if(Input.GetMouseButtonDown (0)) {
			
			if(isActive) {
				Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
				
				RaycastHit hit;
				
				if (Physics.Raycast (ray, out hit)) {
					
					// Only the first collider the ray hits counts, so an object in front blocks
					// the button.
					if(hit.collider.gameObject == this.gameObject) {

						AudioManager.SetAudioPlay (AudioManager.SoundType.SFX, Resources.Load ("Audio/SFX/"+audioName) as AudioClip, false);

						Pressed = true;
						
						this.renderer.material.mainTexture = on;
						
						// Blocks repeat clicks until the coroutine turns it back on.
						isActive = false;
						
						StartCoroutine(SetUnPressed());
					}
					
				} else {
					Pressed = false;
				}
			} else {
				Pressed = false;
			}
			
		} else {
			// Every frame without a click clears Pressed, so readers must poll it in the frame of
			// the click.
			Pressed = false;
		}
		
	}
	
	IEnumerator SetUnPressed() {
		
		yield return new WaitForSeconds(0.25f);
		
		isActive = true;
		
		if(renderer.material.mainTexture != off) {
			renderer.material.mainTexture = off;
		}
	}
	
	public void setIdle() {
		isActive = true;
		Pressed = false;
		
		renderer.material.mainTexture = off;
	}
	
	public void pressButton() {
		Pressed = true;
		
		renderer.material.mainTexture = on;
		
		isActive = false;
		
		StartCoroutine(SetUnPressed());
	}
	
}
