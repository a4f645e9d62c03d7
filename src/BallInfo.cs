/*
 * Plain data holder for one ball's color, type, combo values, time value and grid cell, which the
 * editor reads back when loading a matrix.
 */
using UnityEngine;

public class BallInfo
{
	public BallScript.BallColor color;
	public BallScript.BallType type;
	public int comboMultiplier;
	public bool comboKeeper;
	public int timeValue;
	public int ix;
	public int iy;

	public BallInfo()
	{
	}

	public BallInfo(BallScript.BallColor c, BallScript.BallType t, int cm, bool ck, int tv)
	{
		color = c;
		type = t;
		comboMultiplier = cm;
		comboKeeper = ck;
		timeValue = tv;
	}

}
