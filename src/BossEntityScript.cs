/*
 * A boss entity object that holds a prefab name and has no behaviour.
 */
using UnityEngine;

public class BossEntityScript : MonoBehaviour {
	
	public string prefabName;
	
}
