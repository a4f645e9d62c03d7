// Stands in for the Flurry analytics and ads plug-in for Android: no network; it records what was
// asked in public fields that tests read.
using System.Collections.Generic;

public enum FlurryAdPlacement
{
	CENTER,
	BANNER_BOTTOM,
	BOTTOM,
	BOTTOM_RIGHT,
	BannerBottom,
	TOP_BANNER
}

public static class FlurryAndroid
{
	// Names of the logged events, oldest first.
	public static List<string> events = new List<string>();
	// Ad space of the banner on show; null when none is.
	public static string currentBanner;
	public static int bannersShown;

	public static void onStartSession(string apiKey) {}

	public static void enableAppCircle(string key) {}

	public static void logEvent(string eventName, Dictionary<string, string> parameters, bool isTimed = false)
	{
		events.Add(eventName);
	}

	public static void showBanner(string adSpace, FlurryAdPlacement placement)
	{
		currentBanner = adSpace;
		bannersShown++;
	}

	public static void destroyBanner()
	{
		currentBanner = null;
	}
}
