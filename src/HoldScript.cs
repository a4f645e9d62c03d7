/*
 * Lets the player tap the hold slot to swap the cannon's current ball into it. A raycast checks
 * that the touch hit this object, and then setHoldBall gives the cannon either the preview ball
 * (first hold) or the previously held ball. It stores the cannon's ball and redraws the slot's
 * ball, combo multiplier, combo keeper and time value children.
 */
using UnityEngine;

public class HoldScript : MonoBehaviour {
	
	public GameObject cannon;
	public PreviewScript preview;
	public BallScript.BallColor color = BallScript.BallColor.BALL_NONE;
	public BallScript.BallType type;
	public int comboMultiplier = 1;
	public bool comboKeeper;
	public int timeValue;
	/// <summary>
	/// Cleared after every swap, and nothing in this class sets it back to true, so another caller
	/// must turn holding on again.
	/// </summary>
	public bool enabled = true;
	
	public Sprite cannonAnimation;
	public Sprite holdAnimation;
	
	public GameObject gameState;
	
	// Use this for initialization
	void Start () {
		gameState = GameObject.FindGameObjectWithTag("GameState");
		cannonAnimation.Play("Idle");
		holdAnimation.Play("Idle");
	}
	
	// Update is called once per frame
	void Update () {
		if(Input.GetButtonDown("Fire1")){
			Ray touchCoords = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			// The ray reaches at most 200 units from the touch point.
			if(Physics.Raycast(touchCoords,out hit,200)){
				if(hit.collider.gameObject == gameObject){ // Si presiona sobre la bolita
					if(enabled){
						AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/130_bolaIrrompible") as AudioClip);
						// The cannon's current ball properties are evaluated as arguments, so they
						// are captured before setHoldBall makes the cannon create a different
						// ball.
						setHoldBall(cannon.GetComponent<CannonScript>().ballColor,cannon.GetComponent<CannonScript>().ballType,cannon.GetComponent<CannonScript>().comboMultiplier,cannon.GetComponent<CannonScript>().isComboKeeper,cannon.GetComponent<CannonScript>().timeValue);
					}
				}
			}
		}
	}
	
	// Poner una bola en la reserva
	public void setHoldBall(BallScript.BallColor holdColor, BallScript.BallType holdType, int holdComboMultiplier, bool holdComboKeeper, int holdTimeValue){
		cannonAnimation.Play("Run","Idle");
		holdAnimation.Play("Run","Idle");
		gameState.SendMessage("HoldBall",holdColor, SendMessageOptions.DontRequireReceiver);
		
		Transform holdBall = transform.FindChild("HoldBall");
		// BALL_NONE means the slot is empty. The cannon then takes the preview ball, the preview
		// is rerolled, and the hold ball renderer is switched on.
		if(color == BallScript.BallColor.BALL_NONE){
			holdBall.renderer.enabled = true;
			cannon.GetComponent<CannonScript>().createBall(preview.ballColor,preview.ballType, preview.comboMultiplier, preview.isComboKeeper, preview.timeValue);
			preview.GetComponent<PreviewScript>().setRandomPreviewColorAndType();
		}else{
			cannon.GetComponent<CannonScript>().createBall(color, type, comboMultiplier, comboKeeper, timeValue);
		}
		
		// The new values are stored only after the cannon was reloaded, so the old held ball goes
		// to the cannon and the incoming one stays here.
		color = holdColor;
		type = holdType;
		comboMultiplier = holdComboMultiplier;
		comboKeeper = holdComboKeeper;
		timeValue = holdTimeValue;
		
		
		// Regular balls pick their texture by color index, special balls by type index.
		if(type == BallScript.BallType.REGULAR_BALL){
			holdBall.renderer.material.SetTexture( "_MainTex", Resources.Load("Textures/Balls/ball_" + (int)color) as Texture2D );
		}else{
			holdBall.renderer.material.SetTexture( "_MainTex", Resources.Load("Textures/Balls/Special/special_" + (int)type) as Texture2D );
		}
		
		if(comboMultiplier > 1){
			// Asignar texture del combo
			transform.FindChild("HoldComboMultiplier").renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Combo/x"+comboMultiplier+"_combo") as Texture2D );
		
			// Mostrar el multiplicador
			transform.FindChild("HoldComboMultiplier").renderer.enabled = true;
		}else{
			// Desaparecer el multiplicador
			transform.FindChild("HoldComboMultiplier").renderer.enabled = false;
		}
		
		// Mostrar ComboKeeper
		transform.FindChild("HoldComboKeeper").renderer.enabled = comboKeeper;
		
		// A time value of 0 or less hides the time badge.
		if(timeValue > 0){
			transform.FindChild("HoldTimeValue").renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Combo/"+timeValue+"_sec") as Texture2D );
		
			// Mostrar el time value
			transform.FindChild("HoldTimeValue").renderer.enabled = true;
		}else{
			// Desaparecer el time value
			transform.FindChild("HoldTimeValue").renderer.enabled = false;
		}
		
		enabled = false;
		
		
	}
}
