/*
 * Draws a loading overlay: while isLoading is set, each OnGUI pass dims the screen, draws a
 * spinner rotating about the screen centre, and consumes mouse events so the overlay acts modal.
 * StartLoading and StopLoading are coroutines that set or clear the flag and then yield once.
 */
using System.Collections;
using UnityEngine;

public class Loading : MonoBehaviour
{
	// Private
	private float rotAngle;
	private Vector2 pivotPoint;
	private float rotateSpeed = 1.5f;
	
	// Public
	public bool isLoading;
	public Texture2D loadingImage;
	
	void Start()
	{	
		loadingImage = Resources.Load ("PlatformResources/Textures/GUI/32/loading") as Texture2D;
		
		// The pivot is computed once here, so a later screen size change leaves it where it was.
		pivotPoint = new Vector2(Screen.width/2, Screen.height/2);
	}
	
	void OnGUI ()
	{
		GUI.depth = 0;
		
		if (isLoading)
		{
			//Bloqueamos el fondo
			GUI.color = new Color(0.25f, 0.25f, 0.25f, 0.25f);
			GUI.DrawTexture(new Rect(0, 0, Screen.width, Screen.height), Resources.Load ("PlatformResources/Textures/GUI/32/grey_box") as Texture2D);
			
			GUI.color = Color.white;
			// This alters the GUI matrix for the rest of this OnGUI call; the angle grows by
			// rotateSpeed degrees per GUI event, not per second.
			GUIUtility.RotateAroundPivot(rotAngle, pivotPoint);
			// A square 10% of screen width on each side, centred on the pivot.
			GUI.DrawTexture(new Rect(Screen.width/2-Screen.width*0.05f, Screen.height/2-Screen.width*0.05f, Screen.width*0.1f, Screen.width*0.1f), loadingImage, ScaleMode.ScaleToFit);
			
			rotAngle += rotateSpeed;
			
			ignoreEvents();
		}
	}
	
	public IEnumerator StartLoading()
	{
		isLoading = true;
		yield return null;
	}
	
	public IEnumerator StopLoading()
	{
		isLoading = false;
		yield return null;
	}
	
	//  mientra se está cargando, que no deje pulsar (simula modal)
	private void ignoreEvents ()
	{
		switch (Event.current.type)
		{
		case EventType.MouseDown:
		case EventType.MouseUp:
		case EventType.MouseDrag:
			Event.current.Use ();
			break;
		}
	}
}
