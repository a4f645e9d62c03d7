/*
 * Leaves a fading trail of sprites behind its object. init takes numSprites sprites from the
 * PoolManager, textures and scales them and marks them idle. start and stop switch emission on and
 * off. While active, Update places the first idle sprite at the object every timeBetweenSprites
 * seconds. destroy hides the sprites and drops the pool. init must run before start, because
 * Update reads the pool.
 */
using UnityEngine;

public class SpriteTrailScript : MonoBehaviour
{
	public TrailSprite sprite;
	public int numSprites = 25;
	public float timeBetweenSprites = 0.5f;

	private TrailSprite[] spritePool;
	private float nextSpriteTime;
	private bool isActive = false;
	private PoolManager poolManager;
	
	void Awake()
	{
		this.poolManager = GameObject.Find("PoolManager").GetComponent<PoolManager>();
	}

	public void start()
	{
		isActive = true;
	}

	public void stop()
	{
		isActive = false;
	}

	public void init(string texName)
	{
		spritePool = new TrailSprite[numSprites];

		for (int n = 0; n < numSprites; n ++) {
			spritePool[n] = poolManager.getTrailSprite();

			spritePool[n].renderer.material.SetTexture("_MainTex", Resources.Load("Textures/Balls/"+texName) as Texture);
			spritePool[n].transform.localScale = this.transform.localScale;
			spritePool[n].life = 0.0f;
		}

		nextSpriteTime = Time.time + timeBetweenSprites;
	}

	public void destroy()
	{
		isActive = false;

		if (spritePool != null) {
			for (int n = 0; n < spritePool.Length; n ++) {
				spritePool[n].isInstanceDead = true;

				spritePool[n].gameObject.SetActiveRecursively(false);
				// Besides being hidden, each sprite is parked far away from the play area.
				spritePool[n].transform.position = new Vector3(-1000.0f, -1000.0f, -1000.0f);
			}
		}

		spritePool = null;
	}
	
	void Update()
	{
		if (isActive == false) 
			return;

		if (Time.time > nextSpriteTime) {
			TrailSprite ts = getNewSprite();

			// When every sprite still has life left, this tick places nothing and the timer still
			// restarts.
			if (ts != null) {
				ts.life = 1.0f;
				ts.transform.position = this.transform.position;
			}
			nextSpriteTime = Time.time + timeBetweenSprites;
		}
	}

	private TrailSprite getNewSprite()
	{
		for (int n = 0; n < numSprites; n ++) {
			// TrailSprite clamps life to exactly zero, so an exact comparison finds finished
			// sprites.
			if (spritePool[n].life == 0.0f) {
				return (spritePool[n]);
			}
		}

		return null;
	}
}
