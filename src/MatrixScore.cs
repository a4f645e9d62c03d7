using UnityEngine;

/// <summary>
/// Pairs a matrix object, which may be null, with a score amount.
/// </summary>
public class MatrixScore {

	public GameObject matrix;
	public int score;
	public MatrixScore(GameObject m, int s){
		matrix = m;
		score = s;
	}
}
