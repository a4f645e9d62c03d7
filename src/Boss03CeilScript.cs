using UnityEngine;

/// <summary>
/// Only holds a Boss03Script reference; it has no behaviour of its own.
/// </summary>
public class Boss03CeilScript : MonoBehaviour
{
	public Boss03Script boss;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
