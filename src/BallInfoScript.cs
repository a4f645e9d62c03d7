using UnityEngine;

public class BallInfoScript : MonoBehaviour {

	public BallScript.BallColor color;
	public BallScript.BallType type;
	/// <summary>
	/// Both stay -1 while the ball is outside the grid.
	/// </summary>
	public int ix = -1; //coluna. se -1 então nao pertence ao grid
	public int iy = -1; //linha

	// Use this for initialization
	void Start () 
	{
	
	}
	
	// Update is called once per frame
	void Update () 
	{
	
	}
}
