/*
 * Maps a boss name string to one of twelve prefab references assigned in the inspector. The object
 * stays alive across scene loads, so its references can still be looked up after later scenes
 * start.
 */
using UnityEngine;

public class BossFactory : MonoBehaviour {
    public GameObject boss111Prefab;
    public GameObject boss211Prefab;
    public GameObject boss311Prefab;
    public GameObject boss411Prefab;
    public GameObject boss511Prefab;
    public GameObject boss611Prefab;
    public GameObject boss711Prefab;
    public GameObject boss811Prefab;
    public GameObject boss911Prefab;
    public GameObject boss1009Prefab;
    public GameObject boss1010Prefab;
    public GameObject boss1011Prefab;

    // Use this for initialization
    public void Start() {
        // Without this, the factory would be destroyed on the next scene load and its prefab
        // references would be lost.
        DontDestroyOnLoad(this);
    }

    public GameObject getBossPrefab(string name) {
		Debug.Log("Boss: " + name);
        // Matching is exact and case-sensitive: "Boss111Prefab" returns boss111Prefab, but
        // "boss111prefab" matches no case and falls through.
        switch (name) {
            case "Boss111Prefab": return boss111Prefab;
            case "Boss211Prefab": return boss211Prefab;
            case "Boss311Prefab": return boss311Prefab;
            case "Boss411Prefab": return boss411Prefab;
            case "Boss511Prefab": return boss511Prefab;
            case "Boss611Prefab": return boss611Prefab;
            case "Boss711Prefab": return boss711Prefab;
            case "Boss811Prefab": return boss811Prefab;
            case "Boss911Prefab": return boss911Prefab;
            case "Boss1009Prefab": return boss1009Prefab;
            case "Boss1010Prefab": return boss1010Prefab;
            case "Boss1011Prefab": return boss1011Prefab;
        }
        // Any unknown or null name ends up here, so callers must check for null before
        // instantiating.
        return null;
    }
}
