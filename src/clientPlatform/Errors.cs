using System.Collections;
using UnityEngine;
using JsonFx.Json;
namespace clientPlatform
{
    /// <summary>
    /// Constants for the error codes the online game service returns, plus a lazily built table
    /// mapping each code back to its constant name for logging.
    /// </summary>
    public class Errors
    {
        /// <summary>
        /// Codes are grouped by hundreds per area: 0-18 request and header errors, 200s game, 300s
        /// user, 400s goals, and so on up to 1600 for connection failures.
        /// </summary>
        public const int FATAL_EXCEPTION              =   0;
        public const int HEADER_PASSWORD_REQUIRED     =   3;
        public const int HEADER_PASSWORD_INVALID      =   4;
        public const int HEADER_MESSAGE_REQUIRED      =   5;
        public const int ENCRYPTION_INVALID           =   7;
        public const int OPERATION_CODE_REQUIRED      =   8;
        public const int OPERATION_CODE_INVALID       =   9;
        public const int PARSING_FAILED               =  18;

        public const int GAME_KEY_REQUIRED            = 200;
        public const int GAME_SECRET_REQUIRED         = 201;
        public const int GAME_NOT_FOUND               = 202;
        public const int GAME_LOGIN_FAILED            = 203;

        public const int USER_KEY_REQUIRED            = 300;
        public const int USER_PASSWORD_REQUIRED       = 302;
        public const int USER_NOT_FOUND               = 303;
        public const int USER_NICK_REPEATED           = 304;
        public const int USER_NICK_REQUIRED           = 305;
        public const int USER_COUNTRY_REQUIRED        = 306;
        public const int USER_REGION_REQUIRED         = 307;
        public const int USER_LOGIN_FAILED            = 311;
        public const int USER_COUNTRY_INVALID         = 315;
        public const int USER_REGION_INVALID          = 316;
        public const int USER_GENDER_INVALID          = 318;
        public const int USER_DEVICE_UUID_REQUIRED    = 319;

        public const int GOAL_KEY_REQUIRED            = 400;
        public const int GOAL_NOT_FOUND               = 401;
        public const int GOAL_NOT_OWNED               = 402;
        public const int GOAL_ALREADY_ACHIEVED        = 403;

        public const int PLAYER_CONFIGURATION_REQUIRED= 500;

        public const int LEADERBOARD_KEY_REQUIRED     = 700;
        public const int LEADERBOARD_NOT_FOUND        = 701;
        public const int LEADERBOARD_NOT_OWNED        = 702;

        public const int SCORE_VALUE_REQUIRED         = 802;

        public const int RANKING_START_NOT_FOUND      = 901;
        public const int RANKING_COUNT_REQUIRED       = 902;
        public const int RANKING_COUNT_INVALID        = 903;
        public const int RANKING_TYPE_INVALID         = 904;
        public const int RANKING_REVERSED_REQUIRED    = 905;

        public const int MATCH_KEY_REQUIRED           = 1000;
        public const int MATCH_TYPE_REQUIRED          = 1001;
        public const int MATCH_SKILL_REQUIRED         = 1002;
        public const int MATCH_NOT_FOUND              = 1003;

        public const int BOT_TYPE_REQUIRED            = 1100;
        public const int BOT_SKILL_REQUIRED           = 1101;
        public const int BOT_SKILL_INVALID            = 1102;
        public const int BOT_MATCH_REQUIRED           = 1103;
        public const int BOT_ACCEPT_OWN_REQUIRED      = 1104;
        public const int BOT_GAP_SIZE_INVALID         = 1105;
        public const int BOT_NOT_FOUND                = 1106;

        public const int COUNTRY_REQUIRED             = 1200;

        public const int ADVERTISE_TYPE_INVALID       = 1301;
        public const int ADVERTISE_NOT_FOUND          = 1302;
        public const int ADVERTISE_KEY_REQUIRED       = 1303;

        public const int SERVER_FAILED                = 1500;

        public const int CONNECTION_FAILED            = 1600;

		/// <summary>
		/// Keys are boxed ints, so lookups must pass an int; a long or short with the same value
		/// will not match.
		/// </summary>
		public static Hashtable errCodeTable = new Hashtable();
		public static Hashtable errTypeTable = new Hashtable();
		/// <summary>
		/// Set only after every entry is added; getCodeError checks it to build the table once.
		/// </summary>
		public static bool errTableInit = false;
		/// <summary>
		/// Each code appears once; calling this a second time throws, because Hashtable.Add rejects
		/// duplicate keys. Keep this list in step with the constants above.
		/// </summary>
		public static void loaderrCodeTable() {
			Debug.Log ("loading errortable");

			errCodeTable.Add (0, "FATAL_EXCEPTION");
			errCodeTable.Add (3, "HEADER_PASSWORD_REQUIRED");
			errCodeTable.Add (4, "HEADER_PASSWORD_INVALID");
			errCodeTable.Add (5, "HEADER_MESSAGE_REQUIRED");
			errCodeTable.Add (7, "ENCRYPTION_INVALID");
			errCodeTable.Add (8, "OPERATION_CODE_REQUIRED");
			errCodeTable.Add (9, "OPERATION_CODE_INVALID");
			errCodeTable.Add (18, "PARSING_FAILED");
			errCodeTable.Add (200, "GAME_KEY_REQUIRED");
			errCodeTable.Add (201, "GAME_SECRET_REQUIRED");
			errCodeTable.Add (202, "GAME_NOT_FOUND");
			errCodeTable.Add (203, "GAME_LOGIN_FAILED");
			errCodeTable.Add (300, "USER_KEY_REQUIRED");
			errCodeTable.Add (302, "USER_PASSWORD_REQUIRED");
			errCodeTable.Add (303, "USER_NOT_FOUND");
			errCodeTable.Add (304, "USER_NICK_REPEATED");
			errCodeTable.Add (305, "USER_NICK_REQUIRED");
			errCodeTable.Add (306, "USER_COUNTRY_REQUIRED");
			errCodeTable.Add (307, "USER_REGION_REQUIRED");
			errCodeTable.Add (311, "USER_LOGIN_FAILED");
			errCodeTable.Add (315, "USER_COUNTRY_INVALID");
			errCodeTable.Add (316, "USER_REGION_INVALID");
			errCodeTable.Add (318, "USER_GENDER_INVALID");
			errCodeTable.Add (319, "USER_DEVICE_UUID_REQUIRED");
			errCodeTable.Add (400, "GOAL_KEY_REQUIRED");
			errCodeTable.Add (401, "GOAL_NOT_FOUND");
			errCodeTable.Add (402, "GOAL_NOT_OWNED");
			errCodeTable.Add (403, "GOAL_ALREADY_ACHIEVED");
			errCodeTable.Add (500, "PLAYER_CONFIGURATION_REQUIRED");
			errCodeTable.Add (700, "LEADERBOARD_KEY_REQUIRED");
			errCodeTable.Add (701, "LEADERBOARD_NOT_FOUND");
			errCodeTable.Add (702, "LEADERBOARD_NOT_OWNED");
			errCodeTable.Add (802, "SCORE_VALUE_REQUIRED");
			errCodeTable.Add (901, "RANKING_START_NOT_FOUND");
			errCodeTable.Add (902, "RANKING_COUNT_REQUIRED");
			errCodeTable.Add (903, "RANKING_COUNT_INVALID");
			errCodeTable.Add (904, "RANKING_TYPE_INVALID");
			errCodeTable.Add (905, "RANKING_REVERSED_REQUIRED");
			errCodeTable.Add (1000, "MATCH_KEY_REQUIRED");
			errCodeTable.Add (1001, "MATCH_TYPE_REQUIRED");
			errCodeTable.Add (1002, "MATCH_SKILL_REQUIRED");
			errCodeTable.Add (1003, "MATCH_NOT_FOUND");
			errCodeTable.Add (1100, "BOT_TYPE_REQUIRED");
			errCodeTable.Add (1101, "BOT_SKILL_REQUIRED");
			errCodeTable.Add (1102, "BOT_SKILL_INVALID");
			errCodeTable.Add (1103, "BOT_MATCH_REQUIRED");
			errCodeTable.Add (1104, "BOT_ACCEPT_OWN_REQUIRED");
			errCodeTable.Add (1105, "BOT_GAP_SIZE_INVALID");
			errCodeTable.Add (1106, "BOT_NOT_FOUND");
			errCodeTable.Add (1200, "COUNTRY_REQUIRED");
			errCodeTable.Add (1301, "ADVERTISE_TYPE_INVALID");
			errCodeTable.Add (1302, "ADVERTISE_NOT_FOUND");
			errCodeTable.Add (1303, "ADVERTISE_KEY_REQUIRED");
			errCodeTable.Add (1500, "SERVER_FAILED");
			errCodeTable.Add (1600, "CONNECTION_FAILED");

			errTableInit = true;
		}


		/// <summary>
		/// Returns the constant name for a code, or null for a code not in the table, because
		/// Hashtable returns null for a missing key. Example: 303 gives "USER_NOT_FOUND".
		/// </summary>
		public static string getCodeError(int code) {
			if (!errTableInit) {
					loaderrCodeTable ();
			}
			return (string)errCodeTable [code];
			
		}
		
	}
}
