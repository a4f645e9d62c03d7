/*
 * Holds a public name string for an obstacle object, serialized in the inspector.
 */
using UnityEngine;

public class ObstacleScript : MonoBehaviour 
{
	public string name;
};
