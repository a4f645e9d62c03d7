/*
 * Shakes an object for a given time. init stores the start position and stop time, and Update then
 * moves the object at constant speed toward random points within xBias/yBias of the start, picking
 * a new point whenever it gets close. When time runs out it stops and sends OnHitMovementFinished
 * up the hierarchy.
 */
using UnityEngine;

public class HitMovementScript : MonoBehaviour {

	public Vector3 oPosition;
	public Vector2 targetPos;
	public float xBias = 0.15f;
	public float yBias = 0.15f;
	public float speed = 5.0f;
	public float stopTime = 2.5f;
	private bool isActive = false;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		if (isActive) {
			Vector2 offsetPos = targetPos - new Vector2(transform.position.x, transform.position.y);
			
			// Normalizing makes each step speed*deltaTime long regardless of distance, for example
			// 5 * 0.02 = 0.1 units per frame at 50 fps.
			offsetPos.Normalize();
			
			transform.position += new Vector3(offsetPos.x * speed * Time.deltaTime, offsetPos.y * speed * Time.deltaTime, 0);
			
			if ((new Vector2(transform.position.x, transform.position.y) - targetPos).sqrMagnitude < 0.05f)
			{
				if (targetPos == new Vector2(oPosition.x, oPosition.y))
				{
					targetPos = oPosition;
				}
				else
				{
					targetPos = new Vector2(oPosition.x + Random.Range(xBias, -xBias), oPosition.y + Random.Range(yBias, -yBias));
				}
			}
			
			if (Time.time > stopTime)
			{
				isActive = false;

				SendMessageUpwards("OnHitMovementFinished", SendMessageOptions.DontRequireReceiver);
			}
		}
	}

	public void init(float time)
	{
		isActive = true;

		oPosition = transform.position;
		stopTime = Time.time + time;
		targetPos = new Vector2(oPosition.x + Random.Range(xBias, -xBias), oPosition.y + Random.Range(yBias, -yBias));
	}
}
