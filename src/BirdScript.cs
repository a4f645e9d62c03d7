using UnityEngine;

public class BirdScript : MonoBehaviour {
	
	private bool isLeaving;
	private float oPosY, targetY;
	/// <summary>
	/// Ball count when the matrix was initialized. Growth above it lowers the bird.
	/// </summary>
	private int oNumBalls;
	
	// Use this for initialization
	void Start () {
		GetComponent<Sprite>().Play("Idle");
		oPosY = transform.position.y;
		targetY = oPosY;
	}
	
	// Update is called once per frame
	void Update () {
		if(isLeaving){
			transform.position += new Vector3(0,Time.deltaTime*2.5f,0);
		}else{
			// Interpolar entre posYAct y posYTarget
			float posY = transform.position.y;
			if(posY != targetY){
				// Dividing by its own absolute value gives ±1, so the bird moves one unit per
				// second toward the target. The check above rules out zero.
				float descension = targetY-posY;
				descension /= Mathf.Abs(descension);
				transform.position += new Vector3(0,descension*Time.deltaTime,0);
				// Si se chumo ahora, entonces posicionarse directo en target
				if(Mathf.Abs(targetY-posY) < 0.025f){
					transform.position = new Vector3(transform.position.x,targetY,transform.position.z);
				}
			}
		}
	}
	
	public void addBall(){
		transform.position += new Vector3(0,-10,0);
	}
	
	public void MatrixCleared(){
		isLeaving = true;
	}
	
	public void BallAttached(){
		// Contar la cantidad de bolas que cambiaron, que vendría por ser restado con el valor actual en la matriz
		int numBalls = GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().getMatrixBallCount();
		// Only growth over the baseline counts, and fewer balls keep the bird at its start height.
		// Each extra ball lowers the target 0.25, so 4 extra gives 1 unit.
		int dif = numBalls-oNumBalls;
		if(dif < 0){
			dif = 0;
		}
		targetY = oPosY - (dif*0.25f);
	}
	
	public void MatrixCollision(Vector3 otherPosition){
		Vector3 myPos = transform.position;
		myPos -= otherPosition;
		myPos.Normalize();
		// Pushes sideways away from the other position at up to one unit per second. Height is
		// left unchanged.
		transform.position += new Vector3(myPos.x*Time.deltaTime,0,0);
	}
	
	public void MatrixInitialized(){
		// Sets the baseline. It must arrive before BallAttached, or the count is measured from 0.
		oNumBalls = GetComponent<AttachPointScript>().matrix.GetComponent<MatrixScript>().getMatrixBallCount();
	}
}
