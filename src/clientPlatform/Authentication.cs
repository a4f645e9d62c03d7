/*
 * Holds a user key and password and a game key and password for request constructors to copy, and
 * reports whether the user pair, or all four values, are non-null.
 */
namespace clientPlatform{
	public class Authentication
	{
		public string userKey;
		public string userPass;
		public string gameKey;
		public string gamePass;

		public Authentication(string userKey, string userPass, string gameKey, string gamePass)
		{
			this.userKey=userKey;
			this.userPass=userPass;
			this.gameKey=gameKey;
			this.gamePass=gamePass;
		}

		public bool hasUserLogin()
		{
			return this.userKey!=null && this.userPass!=null;
		}

		public bool isFull()
		{
			return this.userKey!=null && this.userPass!=null && this.gameKey!=null && this.gamePass!=null;
		}
	}
}
