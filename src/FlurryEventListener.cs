/*
 * Subscribes to FlurryManager's three static video events while enabled and logs each one; a
 * finished video is logged only as its hashtable's key count, and a null hashtable is skipped.
 */
using UnityEngine;
using System.Collections;
using System;


public class FlurryEventListener : MonoBehaviour
{
	void OnEnable()
	{
			FlurryManager.videoDidFinishEvent += videoDidFinishEvent;
			FlurryManager.videoAvailableEvent += videoAvailableEvent;
			FlurryManager.videoUnavailableEvent += videoUnavailableEvent;
	}


	/// <summary>
	/// The events are static, so handlers must be removed here to stop disabled listeners being
	/// called.
	/// </summary>
	void OnDisable()
	{
			FlurryManager.videoDidFinishEvent -= videoDidFinishEvent;
			FlurryManager.videoAvailableEvent -= videoAvailableEvent;
			FlurryManager.videoUnavailableEvent -= videoUnavailableEvent;
	}
	
	
	void videoDidFinishEvent( Hashtable ht )
	{
		if( ht != null )
            Debug.Log("videoDidFinishEvent. total keys in hashtable: " + ht.Keys.Count);
    }


	void videoAvailableEvent()
	{
		Debug.Log( "videoAvailableEvent" );
	}


	void videoUnavailableEvent()
	{
		Debug.Log( "videoUnavailableEvent" );
	}      
}
