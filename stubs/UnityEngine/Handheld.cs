// Stand-in for the Unity engine's Handheld: there is no video device, so a full-screen movie does nothing.
namespace UnityEngine {

	public enum FullScreenMovieControlMode { CancelOnInput }
	public enum FullScreenMovieScalingMode { Fill }

	public static class Handheld {
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) { return true; }
	}
}
