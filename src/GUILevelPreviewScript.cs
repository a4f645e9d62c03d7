/*
 * Draws a small preview of a level's ball layout from a pool of 150 preallocated ball objects.
 * init must run once to create the pool. Each loadMatrix call then hides every pooled ball, reads
 * the matrix XML, and places one pooled ball per entry.
 */
using UnityEngine;
using System.Collections.Generic;
using Ionic.Zlib;

public class GUILevelPreviewScript : MonoBehaviour{
	public GameObject ballPreviewPrefab;
	
	private int NUM_POOL_BALLS=150;
		
	public GameObject[] ballPool;
	
	

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {		
		
	}
	
	public void init(){
		
		ballPool = new GameObject[NUM_POOL_BALLS];

		for(int index=0;index<NUM_POOL_BALLS;index++){
			GameObject ball = Instantiate(ballPreviewPrefab) as GameObject;
			ball.active=false;
			ballPool[index]=ball;
		}
	}
	
	public void loadMatrix(string matrixName){
		
		TextAsset matrixAsset = Resources.Load("Data/Matrices/"+matrixName) as TextAsset;
		int matrixWidth=0;
		List<BallInfo> ballList = GameManagerScript.readXMLMatrixDataByData(matrixAsset.text,ref matrixWidth);
		
		// Ball scale is inversely proportional to matrixWidth, times 0.125, so a matrix twice as
		// wide gets balls half the size.
		float ballSize = GameManagerScript.minBallSize*GameManagerScript.minMatrixWidth/matrixWidth*.125f;
		
		// initX is half the row width minus half a ball, so column 0 sits at -initX and each row
		// is centred on this object.
		float initX= matrixWidth/2f*GameManagerScript.spritePlane * ballSize - GameManagerScript.spritePlane*ballSize/2f;
		int ballIndex=0;
		resetBalls();
		foreach(BallInfo bi in ballList){
			// Odd rows shift right by half a ball and rows are spaced 0.875 of a ball apart,
			// giving a staggered layout. y is negated below so rows go downward.
			float x = -initX + bi.ix*ballSize*GameManagerScript.spritePlane+ (bi.iy%2)*(ballSize*GameManagerScript.spritePlane/2f);
			float y = bi.iy*ballSize*GameManagerScript.spritePlane*.875f;
			ballPool[ballIndex].active = true;
			ballPool[ballIndex].transform.parent = transform;
			ballPool[ballIndex].transform.localScale = new Vector3(ballSize,ballSize,ballSize);
			ballPool[ballIndex].transform.localPosition = new Vector3(x,-y,-.5f);
			
			// Regular balls pick their texture by color number, special balls by type number.
			if(bi.type==BallScript.BallType.REGULAR_BALL){
				ballPool[ballIndex].renderer.material.SetTexture("_MainTex",Resources.Load("Textures/Balls/Editor/ball_"+(int)bi.color) as Texture);	
			}else{
				ballPool[ballIndex].renderer.material.SetTexture("_MainTex",Resources.Load("Textures/Balls/Editor/special_"+(int)bi.type) as Texture);	
			}
			
			
			ballIndex++;
		}
	}
	
	private void resetBalls(){
		for(int index=0;index<NUM_POOL_BALLS;index++){
			ballPool[index].active=false;
		}
	}
}
