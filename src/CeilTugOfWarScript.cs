using UnityEngine;

public class CeilTugOfWarScript : MonoBehaviour {
	private GameManagerScript gameManager;
	public GameStateScript gameState;
	
	// Use this for initialization
	void Start () {
		gameManager = GameObject.FindGameObjectWithTag("GameManager").GetComponent<GameManagerScript>();
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Moves relative to the current position, so repeated calls add up. A positive deltay raises
	/// the ceiling.
	/// </summary>
	public void MoveCeil(float deltay){
		transform.position += new Vector3(0,deltay,0);
	}
}
