using UnityEngine;

/// <summary>
/// Holds a link to a matrix object, a flag for whether it belongs to a boss, and a name.
/// </summary>
public class AttachPointScript : MonoBehaviour
{

	public GameObject matrix;
	public bool isBossChild;
	public string name;

	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void initAttachPoint()
	{

	}

}
