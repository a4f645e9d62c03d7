/*
 * Defines an error record made of a code string and a free-text description, plus string constants
 * whose values equal their own names, so a code can be matched by plain string equality. The
 * validation in apiBELLAVO builds these records from one of the constants and an empty
 * description. It collects them in an ErrorList and hands that list to a response object instead
 * of making a request.
 */
namespace clientPlatform {
	public class Error {
 		public const string FATAL_EXCEPTION = "FATAL_EXCEPTION";
		public const string PARSING_FAILED = "PARSING_FAILED";
 
		public const string GAME_LOGIN_TOKEN_REQUIRED = "GAME_LOGIN_TOKEN_REQUIRED";
		public const string GAME_LOGIN_FAILED = "GAME_LOGIN_FAILED";
		 
		public const string USER_LOGIN_TOKEN_REQUIRED = "USER_LOGIN_TOKEN_REQUIRED";
		public const string USER_NICK_REPEATED = "USER_NICK_REPEATED";
		public const string USER_NICK_REQUIRED = "USER_NICK_REQUIRED";
		public const string USER_LOGIN_FAILED = "USER_LOGIN_FAILED";
		public const string USER_COUNTRY_INVALID = "USER_COUNTRY_INVALID";
		public const string USER_REGION_INVALID = "USER_REGION_INVALID";
		public const string USER_DEVICE_UUID_REQUIRED = "USER_DEVICE_UUID_REQUIRED";

		/// <summary>
		/// GOAL_KEY_REQUIRED is added by setAchievements when the goal key is null or blank.
		/// </summary>
		public const string GOAL_KEY_REQUIRED = "GOAL_KEY_REQUIRED";
		public const string GOAL_NOT_FOUND = "GOAL_NOT_FOUND";
		public const string GOAL_NOT_OWNED = "GOAL_NOT_OWNED";
		public const string GOAL_ALREADY_ACHIEVED = "GOAL_ALREADY_ACHIEVED";

		/// <summary>
		/// Added by setConfigPlayer when the configuration bytes are null or have zero length.
		/// </summary>
		public const string PLAYER_CONFIGURATION_REQUIRED = "PLAYER_CONFIGURATION_REQUIRED";
		
		/// <summary>
		/// LEADERBOARD_KEY_REQUIRED is added by setScore and by all six ranking methods for a null
		/// or blank leaderboard key.
		/// </summary>
		public const string LEADERBOARD_KEY_REQUIRED = "LEADERBOARD_KEY_REQUIRED";
		public const string LEADERBOARD_NOT_FOUND = "LEADERBOARD_NOT_FOUND";
		public const string LEADERBOARD_NOT_OWNED = "LEADERBOARD_NOT_OWNED";
		public const string SCORE_VALUE_REQUIRED = "SCORE_VALUE_REQUIRED";
		
		public const string RANKING_START_NOT_FOUND = "RANKING_START_NOT_FOUND";
		public const string RANKING_COUNT_REQUIRED = "RANKING_COUNT_REQUIRED";
		public const string RANKING_COUNT_INVALID = "RANKING_COUNT_INVALID";
		public const string RANKING_TYPE_INVALID = "RANKING_TYPE_INVALID";
		public const string RANKING_REVERSED_REQUIRED = "RANKING_REVERSED_REQUIRED";
		
		public const string MATCH_KEY_REQUIRED = "MATCH_KEY_REQUIRED";
		public const string MATCH_TYPE_REQUIRED = "MATCH_TYPE_REQUIRED";
		public const string MATCH_SKILL_REQUIRED = "MATCH_SKILL_REQUIRED";
		public const string MATCH_NOT_FOUND = "MATCH_NOT_FOUND";
		public const string MATCH_NOT_OWNED = "MATCH_NOT_OWNED";
		
		/// <summary>
		/// BOT_TYPE_REQUIRED is added by getBot and setBot, and BOT_MATCH_REQUIRED by setBot, each
		/// for a null or blank argument.
		/// </summary>
		public const string BOT_TYPE_REQUIRED = "BOT_TYPE_REQUIRED";
		public const string BOT_KEY_REQUIRED = "BOT_KEY_REQUIRED";
		public const string BOT_SKILL_REQUIRED = "BOT_SKILL_REQUIRED";
		public const string BOT_SKILL_INVALID = "BOT_SKILL_INVALID";
		public const string BOT_MATCH_REQUIRED = "BOT_MATCH_REQUIRED";
		public const string BOT_ACCEPT_OWN_REQUIRED = "BOT_ACCEPT_OWN_REQUIRED";
		public const string BOT_GAP_SIZE_INVALID = "BOT_GAP_SIZE_INVALID";
		public const string BOT_NOT_FOUND = "BOT_NOT_FOUND";
		public const string BOT_NOT_OWNED = "BOT_NOT_OWNED";
		
		public const string COUNTRY_REQUIRED = "COUNTRY_REQUIRED";
		
		public const string ADVERTISE_TYPE_INVALID = "ADVERTISE_TYPE_INVALID";
		public const string ADVERTISE_NOT_FOUND = "ADVERTISE_NOT_FOUND";
		public const string ADVERTISE_KEY_REQUIRED = "ADVERTISE_KEY_REQUIRED";
		
		public const string SERVER_FAILED = "SERVER_FAILED";
		public const string CONNECTION_FAILED = "CONNECTION_FAILED";
		
		/// <summary>
		/// Public fields, so they can be set directly as well as through the two-argument
		/// constructor; getCode and getDescription just return them.
		/// </summary>
		public string code;
    	public string description;

		/// <summary>
		/// Leaves code and description null.
		/// </summary>
		public Error (){
		}

    	public Error (string code, string description){
			this.code=code;
			this.description=description;
    	}
		
		public string getCode(){
			return this.code;
		}
		
		public string getDescription(){
			return this.description;
		}
		
	}

	
}
