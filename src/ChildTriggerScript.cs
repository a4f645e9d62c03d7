/*
 * Forwards trigger entries up the parent chain, tagged with this child object.
 */
using UnityEngine;

public class ChildTriggerScript : MonoBehaviour {
	
	void OnTriggerEnter(Collider other){
		SendMessageUpwards("ChildOnTriggerEnter", new ChildTriggerObject(other,gameObject), SendMessageOptions.DontRequireReceiver);
	}
}
