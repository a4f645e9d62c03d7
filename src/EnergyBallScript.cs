using UnityEngine;

/// <summary>
/// Flies toward a combo bar and adds its value on arrival, then parks itself inactive far
/// off-screen for reuse.
/// </summary>
public class EnergyBallScript : MonoBehaviour {

	private ComboBarScript targetBar = null;
	private Vector3 targetPosition;
	public float speed = 0;
	private float value = 4.25f; 
		
	/** Flag para saber si la instancia ha sido destruida */
	public bool isInstanceDead = true;

	// Use this for initialization
	void Start () {	
    }
	
	// Update is called once per frame
	void Update ()
    {
        if (targetBar != null)
        {
            transform.position = Vector3.Lerp(transform.position, targetPosition, Time.deltaTime * speed);

            // Lerp covers only a fraction of the remaining gap each frame, so the ball never lands
            // exactly; the 0.5 radius ends the flight.
            if (Vector3.Distance(transform.position, targetPosition) < 0.5f)
            {
                targetBar.addValue(value);
                
                isInstanceDead = true;
                gameObject.SetActiveRecursively(false);
                transform.position = new Vector3(-1000, -1000, -1000);
            }
        }
	}

    public void init(ComboBarScript bar, Transform pos)
    {
        this.targetBar = bar;
        // Vector3 is a struct, so later moves of pos do not change the destination.
        this.targetPosition = pos.position;
    }
}
