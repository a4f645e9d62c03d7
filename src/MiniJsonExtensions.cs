using System.Collections;
using System.Collections.Generic;


#if UNITY_STANDALONE || UNITY_WEBPLAYER || UNITY_FLASH || UNITY_WP8 || UNITY_IPHONE || UNITY_ANDROID || UNITY_BLACKBERRY
	
// we just add our custom extensions directly to MiniJSON since it is included as source in our other plugins anyway.	
public static class MiniJsonExtensions
{	
	public static string toJson( this Hashtable obj )
	{
		return MiniJSON.jsonEncode( obj );
	}
	
	
	public static string toJson( this Dictionary<string, string> obj )
	{
		return MiniJSON.jsonEncode( obj );
	}

	
	public static ArrayList arrayListFromJson( this string json )
	{
		return MiniJSON.jsonDecode( json ) as ArrayList;
	}
	

	public static Hashtable hashtableFromJson( this string json )
	{
		return MiniJSON.jsonDecode( json ) as Hashtable;
	}

}

#endif
