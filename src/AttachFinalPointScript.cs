using UnityEngine;

/// <summary>
/// Holds a matrix object reference set in the inspector.
/// </summary>
public class AttachFinalPointScript : MonoBehaviour
{

	public GameObject matrix;
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}
}
