/*
 * Persists across scene loads and caches the GameSetup component found by tag.
 */
using UnityEngine;

public class StoreKitEventListener : MonoBehaviour
{
	private GameSetup gameSetup;
	// Use this for initialization
	void Start () {
		DontDestroyOnLoad(this);
		gameSetup = GameObject.FindGameObjectWithTag("GameSetup").GetComponent<GameSetup>();
	}
	
}
