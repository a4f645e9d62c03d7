/*
 * Runs an invader that always descends at speed units per second and, every timeBetweenShots
 * seconds, fires a bullet aimed at the Ship-tagged object. It uses the same addBall push and
 * MatrixCleared sequence as the other invaders, but waits 0.5 seconds after the explosion before
 * destroying itself.
 */
using UnityEngine;
using System.Collections;

public class SpaceTrekMinionScript : MonoBehaviour {

	private GameStateScript gameState;

	public float speed;
	
	/// <summary>
	/// Resolved once in Start, so a ship that appears later is never targeted. If it is null, shoot
	/// does nothing but the timer still resets.
	/// </summary>
	private Transform ship;

	public GameObject bulletPrefab;
	public float timeBetweenShots;
	private float nextShotTime;

	public Sprite explosion;
	
	// Use this for initialization
	void Start () {
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		GameObject go = GameObject.FindGameObjectWithTag("Ship");

		if(go == null) {
			ship = null;	
		} else {
			ship = go.transform;
		}

		nextShotTime = Time.time + timeBetweenShots;
	}
	
	// Update is called once per frame
	void Update () {
		// Unlike the other invader, this one has no active flag and moves and shoots every frame.
		transform.position -= new Vector3(0, Time.deltaTime * speed, 0);

		if(Time.time > nextShotTime) {
			shoot();	
			nextShotTime = Time.time + timeBetweenShots;
		}

	}

	public void addBall() {
		transform.position += new Vector3(0, -10, 0);
	}

	public void MatrixCleared() {
		GetComponent<HitMovementScript>().init(1.5F);
		gameState.removeAttachPoint(gameObject);
		StartCoroutine("destroyInvader");
	}
	
	IEnumerator destroyInvader() {
		
		yield return new WaitForSeconds(0.75F);
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/260_explosion") as AudioClip);
		explosion.Play("Explode", "Idle", 0);
		
		yield return new WaitForSeconds(0.5F);
		Object.Destroy(gameObject);
	}

	private void shoot() {
		if(ship != null) {
			// The aim is taken in the xy plane only, from the minion toward the ship's position at
			// the moment of firing.
			Vector2 direction = new Vector2(ship.position.x, ship.position.y) - new Vector2(transform.position.x, transform.position.y);
			direction.Normalize();
			GameObject bullet = Instantiate(bulletPrefab) as GameObject;
			// The bullet starts at the minion's full 3D position, including depth.
			bullet.transform.position = transform.position;
			bullet.GetComponent<BulletScript>().init(direction);
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/370_disparoTilt") as AudioClip);
		}
	
	}
}
