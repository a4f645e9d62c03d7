/*
 * Turns string callbacks into static C# events: Awake renames its GameObject to the class name and
 * keeps it across scene loads, and each method raises one event, parsing the finished-video JSON
 * into a Hashtable.
 */
using UnityEngine;
using System.Collections;
using System;


public class FlurryManager : MonoBehaviour
{
	public static event Action<Hashtable> videoDidFinishEvent;
	public static event Action videoAvailableEvent;
	public static event Action videoUnavailableEvent;


	void Awake()
	{
		gameObject.name = this.GetType().ToString();
		DontDestroyOnLoad( this );
	}

	
	public void videoDidFinish( string param )
	{
		if( videoDidFinishEvent != null )
			videoDidFinishEvent( MiniJsonExtensions.hashtableFromJson( param ) );  
	}


	public void videoAvailable( string empty )
	{
		if( videoAvailableEvent != null )
			videoAvailableEvent();
	}


	public void videoUnavailable( string empty )
	{
		if( videoUnavailableEvent != null )
			videoUnavailableEvent();
	}
}
