/*
 * Moves a planet down at speed units per second while spinning it. When a moving ball enters its
 * trigger, it plays a sound, spawns a floating score, reports 5 points to the game state, and
 * destroys both the ball and itself.
 */
using UnityEngine;

public class PlanetScript : MonoBehaviour {
	
	public float speed;
	public float angularSpeed;
	
	public GameObject scorePrefab;
	
	private GameStateScript gameState;
	
	void Start(){
		// Needs an object tagged GameState that carries a GameStateScript, otherwise this line
		// throws.
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
	}
	
	// Update is called once per frame
	void Update () {
		transform.position -= new Vector3(0, Time.deltaTime * speed, 0);
		transform.Rotate(0, 0, angularSpeed * Time.deltaTime);
	}
	
	void OnTriggerEnter(Collider other){
		string t = other.gameObject.tag;
		
		if (t == "Ball" && other.gameObject.GetComponent<BallScript>().isMoving){
			AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/310_rompesAsteroides") as AudioClip, false);
			
			GameObject go = Instantiate(scorePrefab) as GameObject;
			go.transform.position = transform.position;
			go.GetComponent<DynamicScore>().init(5, false, "azul", 0.4f);
			go.GetComponent<DynamicScore>().makeFloat(1);
			
			// A null matrix sends points not tied to any matrix; DontRequireReceiver avoids an
			// error if nothing handles addScore.
			gameState.SendMessage("addScore",  new MatrixScore(null, 5), SendMessageOptions.DontRequireReceiver);
			
			other.GetComponent<BallScript>().destroyBall();
			
			Destroy(gameObject);
		}
	}
}
