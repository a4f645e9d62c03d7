using UnityEngine;
using System.Collections;
using System.Runtime.InteropServices;
using System.Collections.Generic;

#region FlurryBinding

/// <summary>
/// Thin wrappers around the native Flurry plugin. Every call does nothing except on iPhone, and the
/// methods that return values give null, 0 or false elsewhere.
/// </summary>
public class FlurryBinding
{

	#region Analytics

	// Call this to begin a session for flurry
	[DllImport("__Internal")]
	private static extern void _flurryStartSession(string apiKey);

	// Call this to log an event that was defined in WWW
	[DllImport("__Internal")]
	private static extern void _flurryLogEvent(string eventName, bool isTimed);

	// Call this to log an event that was defined in WWW
	[DllImport("__Internal")]
	private static extern void _flurryLogEventWithParameters(string eventName, string parameters, bool isTimed);

	// Call this to end a previously started timed event
	[DllImport("__Internal")]
	private static extern void _flurryEndTimedEvent(string eventName, string parameters);
	
	// Call this to set the user's age
	[DllImport("__Internal")]
	private static extern void _flurrySetAge(int age);

	// Call this to set the user's gender
	[DllImport("__Internal")]
	private static extern void _flurrySetGender(string gender);
	
	// Call this to set the user's id
	[DllImport("__Internal")]
	private static extern void _flurrySetUserId(string userId);

	// Call this to set session reports on close being enabled
	[DllImport("__Internal")]
	private static extern void _flurrySetSessionReportsOnCloseEnabled(bool sendSessionReportsOnClose);

	// Call this to set session reports on pause being enabled (iOS only). This is helping to gather some partial session data, despite the session never closed on iOS.
	[DllImport("__Internal")]
	private static extern void _flurrySetSessionReportsOnPauseEnabled(bool setSessionReportsOnPauseEnabled);


	#endregion
	

	#region Ad

	// -------------- OFFER WALLS

	[DllImport("__Internal")]
	private static extern void _flurrySetAppCircleEnabled( bool shouldEnable );

	/// <summary>
	/// The native hook entry points below are reached only through the public wrappers of the same
	/// name.
	/// </summary>
	[DllImport("__Internal")]
	private static extern void _flurryGetHook( string hook, int xLoc, int yLoc );
	
	[DllImport("__Internal")]
	private static extern void _flurryUpdateHook();

	[DllImport("__Internal")]
	private static extern void _flurryRemoveHook();

	[DllImport("__Internal")]
    private static extern void _flurryOpenCatalog(string hook, string orientation, bool animated);

	[DllImport("__Internal")]
	private static extern void _flurryOpenTakeover( string hook, string orientation );
	
	[DllImport("__Internal")]
	private static extern string _flurryGetOffer( string hook );

	[DllImport("__Internal")]
	private static extern int _flurryGetOfferCount( string hook );

	[DllImport("__Internal")]
	private static extern bool _flurryAppAdIsAvailable( string hook );


	// --------------VIDEO ADS. These are slightly deprecated and no longer work with iAd unless a flag is set in the App Circles portal for your app

	[DllImport("__Internal")]
	private static extern void _flurrySetClipsEnabled( bool shouldEnable );
	
	[DllImport("__Internal")]
	private static extern bool _flurryIsVideoAdEnabled( string hook );

	[DllImport("__Internal")]
	private static extern void _flurryOpenVideoTakeover( string hook, string orientation, string rewardMessage, string cookies );
	#endregion



	/// <summary>
	/// Flattens the parameters as key||value, joined by |||. For example, {a:1, b:2} becomes
	/// "a||1|||b||2". A key or value that contains | makes the string ambiguous.
	/// </summary>
	private static string dictionaryToString( Dictionary<string, string> dict )
	{
		var allEntries = new List<string>();
		foreach( KeyValuePair<string, string> kvp in dict )
			allEntries.Add( string.Format( "{0}||{1}", kvp.Key, kvp.Value ) );

		return string.Join( "|||", allEntries.ToArray() );
	}


	#region Analytics

	public static void startSession( string apiKey )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurryStartSession(apiKey);			
		}
	}

	
	public static void logEvent( string eventName, bool isTimed )
	{		
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurryLogEvent(eventName, isTimed);
		}
	}


	public static void logEventWithParameters( string eventName, Dictionary<string,string> parameters, bool isTimed )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurryLogEventWithParameters(eventName, dictionaryToString( parameters ), isTimed);
		}
	}

	
	public static void endTimedEvent( string eventName )
	{
		// With no parameters, the native call receives an empty string rather than null.
		endTimedEvent( eventName, null );
	}
	
	
	public static void endTimedEvent( string eventName, Dictionary<string,string> parameters )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			if( parameters != null )
			    _flurryEndTimedEvent(eventName, dictionaryToString( parameters ));
			else
				_flurryEndTimedEvent(eventName, string.Empty);
		}
	}

	
	public static void setAge( int age )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurrySetAge(age);
		}
	}

	
	public static void setGender( string gender )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurrySetGender(gender);
		}
	}

	
	public static void setUserid( string userId )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurrySetUserId(userId);
		}
	}
	
	// Call this to set session reports on close being enabled
	public static void setSessionReportsOnCloseEnabled( bool sendSessionReportsOnClose )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurrySetSessionReportsOnCloseEnabled(sendSessionReportsOnClose);
		}
	}


	public static void setSessionReportsOnPauseEnabled( bool setSessionReportsOnPauseEnabled )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
        {
            _flurrySetSessionReportsOnPauseEnabled(setSessionReportsOnPauseEnabled);
		}
	}

	#endregion



	#region Ads
	// -------------- OFFER WALLS
	
	public static void setAppCircleEnabled( bool shouldEnable )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurrySetAppCircleEnabled( shouldEnable );
		}
	}


    public static void getHook( string hook, int xLoc, int yLoc )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurryGetHook( hook, xLoc, yLoc );	
		}
	}


	public static void updateHook()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurryUpdateHook();
		}
	}


	public static void removeHook()
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurryRemoveHook();
		}
	}


	public static void openCatalog( string hook, string orientation, bool animated )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurryOpenCatalog( hook, orientation, animated );
		}
    }


	public static void openTakeover( string hook, string orientation )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurryOpenTakeover( hook, orientation );
		}
	}

	
	public static Hashtable getOffer( string hook )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// The native side returns the offer as JSON, which is parsed into a Hashtable here.
			return MiniJsonExtensions.hashtableFromJson( _flurryGetOffer( hook ) );
		}
        return null;
	}


	public static int getOfferCount( string hook )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return _flurryGetOfferCount( hook );
		}
        return 0;
	}


	public static bool appAdIsAvailable( string hook )
	{
        if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return _flurryAppAdIsAvailable( hook );
		}
		return false;
	}
	
	
	// --------------VIDEO ADS. These are slightly deprecated and no longer work with iAd unless a flag is set in the App Circles portal for your app
	
	public static void setClipsEnabled( bool shouldEnable )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			_flurrySetClipsEnabled( shouldEnable );
		}
	}
	

	public static bool isVideoAdEnabled( string hook )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			return _flurryIsVideoAdEnabled( hook );
		}
		return false;
	}


	public static void openVideoTakeover( string hook, string orientation, string rewardMessage, Dictionary<string,string> cookies )
	{
		if (Application.platform == RuntimePlatform.IPhonePlayer)
		{
			// Cookies are sent as JSON, unlike event parameters, which use the pipe format.
			_flurryOpenVideoTakeover( hook, orientation, rewardMessage, MiniJsonExtensions.toJson( cookies ) );
		}
	}

	#endregion
}
#endregion
