/*
 * Moves an invader ship down by speed units per second while it is active. addBall shoves it 10
 * units lower. MatrixCleared starts the hit movement, removes the ship's attach point from the
 * game state, and runs destroyInvader, which plays the explosion and destroys the object one
 * second later.
 */
using UnityEngine;
using System.Collections;

public class MinionNaveScript : MonoBehaviour {

	private GameStateScript gameState;

	public float speed;
	
	public Sprite alien;
	public Sprite tentacles;
	public Sprite explosion;
	
	public bool isActive = true;

	// Use this for initialization
	void Start () {
		
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();

		alien.Play("Idle", false, false, 0);
		tentacles.Play("Idle", false, false, 0);
	}

	// Update is called once per frame
	void Update () {
		
		if(!isActive) {
			return;
		}
		
		transform.position -= new Vector3(0, Time.deltaTime * speed, 0);
	}
	
	public void addBall() {
		// This is a fixed 10-unit step regardless of speed, and it is applied even while the ship
		// is inactive.
		transform.position += new Vector3(0, -10, 0);
	}

	public void MatrixCleared() {
		GetComponent<HitMovementScript>().init(1.5F);
		gameState.removeAttachPoint(gameObject);
		StartCoroutine("destroyInvader");
	}

	/// <summary>
	/// The 0.75 second wait leaves time for the hit movement; the further 0.25 second wait lets the
	/// explosion play before the object is destroyed.
	/// </summary>
	IEnumerator destroyInvader() {
		yield return new WaitForSeconds(0.75F);
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/260_explosion") as AudioClip); 
		explosion.Play("Explode", "Idle", 0);
		yield return new WaitForSeconds(0.25F);
		Object.Destroy(gameObject);
	}

	public void SetActive(bool active) {
		isActive = active;
	}

}
