using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Pairs a matrix with the colors of its dropped balls, keeping the references passed in.
/// </summary>
public class MatrixColorList {

	public MatrixScript matrix;
	public List<BallScript.BallColor> droppedBallColorList;
	public MatrixColorList(MatrixScript m, List<BallScript.BallColor> list){
		matrix = m;
		droppedBallColorList = list;
	}
}
