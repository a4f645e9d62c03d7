/*
 * Maps an obstacle or minion name string to a prefab reference assigned in the inspector, and
 * keeps itself alive across scene loads.
 */
using UnityEngine;

public class ObstacleFactory : MonoBehaviour {
    public GameObject blackHolePrefab;
    public GameObject minionPiesPrefab;
    public GameObject minionLaserBeamPrefab;
    public GameObject minionBouncerPrefab;
    public GameObject minionTrompetaPrefab;

    // Use this for initialization
    public void Start() {
        DontDestroyOnLoad(this);
    }

    public GameObject getObstaclePrefab(string name) {

        Debug.Log("Obstacle: " + name);

		switch (name) {
			case "BlackHolePrefab": return blackHolePrefab;
			case "MinionPiesPrefab": return minionPiesPrefab;
            case "MinionLaserBeamPrefab": return minionLaserBeamPrefab;
            case "MinionBouncerPrefab": return minionBouncerPrefab;
            case "MinionTrompetaPrefab": return minionTrompetaPrefab;            
		}
		// Any name that matches no case gives null.
		return null;
	}
}
