/*
 * Holds and shows the next ball the cannon will get. setRandomPreviewColorAndType rolls a special
 * type from specialBallList, or else a regular ball with an optional combo multiplier, a time
 * value and a color from the game state's list. setPreviewColorAndType stores the values, swaps
 * the child renderers' textures and notifies the game state with the color.
 */
using UnityEngine;
using System.Collections.Generic;

public class PreviewScript : MonoBehaviour {
	
	public BallScript.BallColor ballColor;
	public BallScript.BallType ballType;
	public int comboMultiplier = 1;
	public bool isComboKeeper;
	public int timeValue;
	public List<SpecialBallInfo> specialBallList = new List<SpecialBallInfo>();
	public bool hasComboBalls;
	public bool hasTimeBalls;
	public GameObject gameState;
	
	// Use this for initialization
	void Start () {
		gameState = GameObject.FindGameObjectWithTag("GameState");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void setPreviewColorAndType(BallScript.BallColor previewColor, BallScript.BallType previewType, int previewComboMultiplier, bool previewComboKeeper, int previewTimeValue){
		ballColor = previewColor;
		ballType = previewType;
		comboMultiplier = previewComboMultiplier;
		isComboKeeper = previewComboKeeper;
		timeValue = previewTimeValue;
		
		if(ballType == BallScript.BallType.REGULAR_BALL){
			transform.FindChild("PreviewBall").renderer.material.SetTexture( "_MainTex", Resources.Load("Textures/Balls/ball_" + (int)previewColor) as Texture2D );
		}else{
			transform.FindChild("PreviewBall").renderer.material.SetTexture( "_MainTex", Resources.Load("Textures/Balls/Special/special_" + (int)ballType) as Texture2D );
		}
		
		transform.FindChild("PreviewBall").renderer.enabled = true;
		
		if(comboMultiplier > 1){
			// Asignar texture del combo
			transform.FindChild("PreviewComboMultiplier").renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Combo/x"+comboMultiplier+"_combo") as Texture2D );
		
			// Mostrar el multiplicador
			transform.FindChild("PreviewComboMultiplier").renderer.enabled = true;
		}else{
			// Desaparecer el multiplicador
			transform.FindChild("PreviewComboMultiplier").renderer.enabled = false;
		}
		
		transform.FindChild("PreviewComboKeeper").renderer.enabled = isComboKeeper;
		
		if(timeValue > 0){
			transform.FindChild("PreviewTimeValue").renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Combo/"+timeValue+"_sec") as Texture2D );
		
			// Mostrar el time value
			transform.FindChild("PreviewTimeValue").renderer.enabled = true;
		}else{
			// Desaparecer el time value
			transform.FindChild("PreviewTimeValue").renderer.enabled = false;
		}
		// Sent after every renderer is updated; a missing receiver is ignored.
		gameState.SendMessage("PreviewBall", ballColor, SendMessageOptions.DontRequireReceiver);
	}
	
	
	
	public void setRandomPreviewColorAndType(){
		BallScript.BallType type= BallScript.BallType.REGULAR_BALL;
		// Chequear si pega alguna
		foreach(SpecialBallInfo bi in specialBallList){
			// Each entry gets its own roll in list order and the first success wins. With two
			// entries at 0.1, the first is picked 10% of the time and the second 9%.
			if(Random.Range(0.0f,1.0f) < bi.prob){
				type = bi.type;
				break;
			}
		}
		
		int comboMultiplier = 1;
		// Random regular balls are never combo keepers; only a direct caller of
		// setPreviewColorAndType can set one.
		bool comboKeeper = false;
		int timeValue = 0;
		
		if(type == BallScript.BallType.REGULAR_BALL){
			// Obtener el multiplicador de combo
			if(hasComboBalls){
				// Integer Random.Range excludes its maximum, so the multiplier is 1 to 4, and a
				// roll of 1 shows no badge.
				comboMultiplier = Random.Range(1,5);
			}
			
			// Obtener el Time value
			if(hasTimeBalls){
				// Gives 0 to 4 seconds, and 0 hides the time badge.
				timeValue = Random.Range(0,5);
			}
			
			// Pedir lista de Colores
			if( gameState.GetComponent<GameStateScript>().getBallColorList(this).Count == 0 ){
				setPreviewColorAndType(BallScript.BallColor.EYE_YELLOW, BallScript.BallType.REGULAR_BALL, comboMultiplier, comboKeeper, timeValue);
			}else{
				setPreviewColorAndType(GameManagerScript.GetRandomList<BallScript.BallColor>(gameState.GetComponent<GameStateScript>().getBallColorList(this)), BallScript.BallType.REGULAR_BALL, comboMultiplier, comboKeeper, timeValue);
			}
		}else{
			// Special balls get no multiplier, keeper or time value, and use EYE_YELLOW as their
			// color.
			setPreviewColorAndType(BallScript.BallColor.EYE_YELLOW, type, 1, false, 0);
		}
	}
}
