/*
 * Fades a sprite as its life counts down to zero, with tint alpha at half its life.
 */
using UnityEngine;

public class TrailSprite : MonoBehaviour
{
	public float life;
	public float speed = 5.0f;
	public bool isInstanceDead = true;
	
	void Start ()
	{
	}

	void Update ()
	{
		// At speed 5, a life of 1 lasts 0.2 seconds.
		life -= Time.deltaTime * speed;

		if (life < 0.0f) {
			life = 0.0f;
		}

		Color col = renderer.material.GetColor("_TintColor");
		renderer.material.SetColor("_TintColor", new Color(col.r, col.g, col.b, life / 2.0f));
	}

	public void init(Vector3 newpos)
	{
		life = 1.0f;
		this.transform.position = newpos;
	}
}
