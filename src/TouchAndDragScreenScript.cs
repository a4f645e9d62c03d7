/*
 * Pans the main camera by dragging a finger: while the first touch is moving, the camera shifts
 * opposite to the touch delta, scaled by deltaTime times 10, so the view follows the finger. The
 * latest delta is kept in deltaPosition.
 */
using UnityEngine;

public class TouchAndDragScreenScript : MonoBehaviour {

	public Vector2 deltaPosition = Vector2.zero;
	
	// Use this for initialization
	void Start ()
	{
	
	}
	
	// Update is called once per frame
	void Update () {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                deltaPosition = Input.GetTouch(0).deltaPosition;
                Transform camTransform = Camera.mainCamera.transform;
                camTransform.position += new Vector3(-Input.GetTouch(0).deltaPosition.x * Time.deltaTime * 10,
                                           -Input.GetTouch(0).deltaPosition.y * Time.deltaTime * 10,
                                            0);
            }
        }
        if (deltaPosition.magnitude > 0)
        {
        }
    }
    void OnGUI()
    {
    }
}
