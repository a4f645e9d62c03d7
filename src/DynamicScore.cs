using UnityEngine;

/// <summary>
/// Pooled score label that can count up, fly to a target and be removed, or float up and fade.
/// </summary>
[RequireComponent(typeof(TextMesh))]
public class DynamicScore : MonoBehaviour {

	bool isFloating;
	
	float floatingSpeed = 1.0f;
	float life;
	
	bool hasTargetPos;
	Vector2 targetPosition;
	
	bool showZeros = true;
	
	int currentScore;
	int targetScore;
	
	string color;
	
	TextMesh text;
	
	public bool isInstanceDead = true;
	
	void Awake()
	{
		text = GetComponent<TextMesh>();
	}
	
	// Use this for initialization
	void Start () {
		
	}
	
	void Update () {
		
		//Score count to targetScore
		if(currentScore < targetScore)
		{
			int diff = (targetScore-currentScore);
			
			// Counts up by at least 500 per second so small gaps still finish quickly.
			if(diff < 500)
				diff = 500;
			
			currentScore += Mathf.FloorToInt(Time.deltaTime*diff);
			// Clamped so the last step never overshoots the target.
			if(currentScore > targetScore)
				currentScore = targetScore;
			
			setScore(currentScore);
		}
		
		//Move score position towards targetPosition
		if(hasTargetPos)
		{
			Vector2 direction = targetPosition - new Vector2(transform.position.x,transform.position.y);
			float dMag = direction.magnitude;
			
			direction.Normalize();
			
			transform.position += new Vector3(direction.x*Time.deltaTime*75,
											  direction.y*Time.deltaTime*75,
											  0);
			
			// Moving 75 units per second, one frame can step further than 0.75, so it also stops
			// once the target lies within this frame's step.
			if(dMag < 0.75f || dMag <= Time.deltaTime*75)
			{
				hasTargetPos = false;
				transform.position = new Vector3(targetPosition.x,
												 targetPosition.y,
												 transform.position.z);
				// Flying labels are destroyed instead of returned to the pool.
				Destroy(gameObject);
			}
		}
		
		//Score floating up
		if(isFloating)
		{
			transform.position += new Vector3(0,Time.deltaTime*floatingSpeed,0);
			life -= Time.deltaTime*0.25f;
			
			if(life < 1)
			{
				Color c = renderer.material.GetColor("_TintColor");
				renderer.material.SetColor("_TintColor",new Color(c.r,c.g,c.b,life));
			}
			
			if(life < 0)
			{
				// Floating labels return to the pool: flagged dead, deactivated and moved off
				// screen so PoolManager can hand them out again.
				isInstanceDead = true;
				gameObject.SetActiveRecursively(false);
				transform.position = new Vector3(-1000, -1000, -1000);
			}
		}
		
	}
	
	public void init(int score, bool sZeros, string c, float scale=0.4f)
	{
		// Only "rojo" and "azul" switch material; any other colour keeps the current one.
		if(c == "rojo" || c == "azul")
			renderer.material = Resources.Load("Fonts/Materials/" + c + "_bitmapfont") as Material;
		
		// The target is reset too, so a reused instance does not count toward an earlier target.
		targetScore = score;
		setScore(score);
	}
	
	public void setTargetPosition(Vector2 tPosition)
	{
		hasTargetPos = true;
		targetPosition = tPosition;
	}
	
	public void makeFloat(float speed)
	{
		floatingSpeed = speed;
		isFloating = true;
		life = 0.45f;
	}
	
	public void setScore(int score)
	{
		currentScore = score;
		text.text = currentScore.ToString();
	}
	
	public void addScore(int score)
	{
		setScore(currentScore+score);
	}
	
	public void addScoreIncremental(int score)
	{
		AudioManager.SetAudioPlay(AudioManager.SoundType.SFX, Resources.Load("Audio/SFX/200_contadorPuntos") as AudioClip, false);
		
		targetScore += score;
	}
}
