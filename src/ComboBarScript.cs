/*
 * Drives a combo bar that addValue fills and Update drains at a rate scaled by the combo
 * multiplier, resizing it so it shrinks toward its base. Reaching 100 locks the bar full for five
 * seconds with yellow textures, a spawned MAX label and a sound, after which the green textures
 * return and draining resumes. Draining to zero resets the multiplier to 1 and plays a sound.
 */
using UnityEngine;

public class ComboBarScript : MonoBehaviour {
	
	float value;
	
	GameStateScript gameState;
	
	float oposy;
	float oscaley;
	
	public GameObject dynamicText;
	
	bool inMaxTime;
	float stopMaxTime;
	
	float baseSpeed = 0.6f;
	
	public GameObject esfera;
	
	public bool isActive = true;
	
	public ComboScript combo;
	
	void Start () {
	
		gameState = GameObject.FindGameObjectWithTag("GameState").GetComponent<GameStateScript>();
		
		value = 0;
		
		// The starting y position and height describe the full bar; setBarScale derives every
		// later size from them.
		oposy = transform.position.y;
		oscaley = transform.localScale.y;
		
		setBarScale();
	}
	
	// Update is called once per frame
	void Update () {
		if(!isActive)return;
		
		if(inMaxTime)
		{
			if(Time.time > stopMaxTime)
			{
				inMaxTime = false;
				
				renderer.material.SetTexture("_MainTex",
										Resources.Load("Textures/Level/nuevos/barra_combo_verde") as Texture);
				
				esfera.renderer.material.SetTexture("_MainTex",
										Resources.Load("Textures/Level/nuevos/bola_combo_verde") as Texture);
				
			}
		}
		else if(value > 0)
		{
			// At multiplier 2 the bar loses 1.2 per second, so a full bar empties in about 83
			// seconds.
			value -= baseSpeed * combo.multiplier * Time.deltaTime;
			if(value < 0)
			{
				value = 0;
				
				combo.setMultiplier(1);
				
				AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/190_comboLost") as AudioClip, false);
			}
			
			setBarScale();
		}
	}
	
	public void addValue(float v)
	{
		// While locked at max, added values are ignored.
		if(!inMaxTime)
		{
			value += v;
			if(value > 100)
			{
				value = 100;
				
				inMaxTime = true;
				stopMaxTime = Time.time + 5;
				
				GameObject d = Instantiate(dynamicText) as GameObject;
			
				d.transform.position = new Vector3(transform.position.x-1.25f,
											 transform.position.y + 5.75f,
											 -5);
				
				d.GetComponent<DynamicTextScript>().init("MAX", true);
			
				
				renderer.material.SetTexture("_MainTex",
										Resources.Load("Textures/Level/nuevos/barra_combo_amarillo") as Texture);
				
				esfera.renderer.material.SetTexture("_MainTex",
										Resources.Load("Textures/Level/nuevos/bola_combo_amarillo") as Texture);
				
				AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/160_comboMax") as AudioClip, false);

			}
			else if(value < 0)
			{
				value = 0;
			}
			
			setBarScale();
		}
	}
	
	void setBarScale()
	{
		float newscaley = oscaley*(value/100);
		
		// Example: at value 50 with original height 2, the height becomes 1 and the bar drops 0.9
		// below its starting y.
		float newposy = oposy - (1-(value/100))*(oscaley/2)*1.8f;
		
		
		transform.position = new Vector3(transform.position.x,
										 newposy,
										 transform.position.z);
		
		transform.localScale = new Vector3(transform.localScale.x,
											newscaley,
											transform.localScale.z);
	}
}
