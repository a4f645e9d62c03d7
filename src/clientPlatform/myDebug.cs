/*
 * Writes to Unity's log with an "ARTE: " prefix.
 */
using UnityEngine;

namespace clientPlatform{
public static class myDebug{
	public static void Log(string input){
	Debug.Log("ARTE: "+input);
	}
	
	/// <summary>
	/// Calls ToString on input, so a null object throws.
	/// </summary>
	public static void Log(object input){
		Debug.Log("ARTE: "+input.ToString());
	}
	
}
}
