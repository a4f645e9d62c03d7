/*
 * Pairs the collider that entered with the child object it touched.
 */
using UnityEngine;

public class ChildTriggerObject {
	
	public Collider other;
	public GameObject gObject;
	
	public ChildTriggerObject(Collider o, GameObject go){
		other = o;
		gObject = go;
	}
}
