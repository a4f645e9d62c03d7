/*
 * Maps the numeric error codes defined here to their constant names as text. The constants are
 * grouped by hundreds per area: game, user, goal, leaderboard, ranking, match, bot, country and
 * advertise, with header and parsing codes below 100. loadErrCodeTable fills a shared static
 * Hashtable from the constants. getCodeError fills the table lazily on the first lookup and then
 * returns the name for a code, or null for a number without a constant.
 */
using System.Collections;
using UnityEngine;
using JsonFx.Json;
namespace clientPlatform
{
    public class Errors
    {
        /// <summary>
        /// Codes below 100 cover headers, encryption, operation codes and parsing. The numbers in
        /// between, such as 1 or 10, have no constant.
        /// </summary>
        public const int FATAL_EXCEPTION              =   0;
        public const int HEADER_PASSWORD_REQUIRED     =   3;
        public const int HEADER_PASSWORD_INVALID      =   4;
        public const int HEADER_MESSAGE_REQUIRED      =   5;
        public const int ENCRYPTION_INVALID           =   7;
        public const int OPERATION_CODE_REQUIRED      =   8;
        public const int OPERATION_CODE_INVALID       =   9;
        public const int PARSING_FAILED               =  18;

        /// <summary>
        /// Game credential and login failures use 200 to 203.
        /// </summary>
        public const int GAME_KEY_REQUIRED            = 200;
        public const int GAME_SECRET_REQUIRED         = 201;
        public const int GAME_NOT_FOUND               = 202;
        public const int GAME_LOGIN_FAILED            = 203;

        /// <summary>
        /// User codes run from 300 to 319 with gaps. For example, 301 has no constant, so
        /// getCodeError(301) returns null.
        /// </summary>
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

        /// <summary>
        /// Ranking codes start at 901, and there is no 900 entry.
        /// </summary>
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
		/// Keys are the boxed int codes. Looking up with an int argument boxes it to an equal key,
		/// so getCodeError needs no conversion.
		/// </summary>
		public static Hashtable errCodeTable = new Hashtable();
		public static Hashtable errTypeTable = new Hashtable();
		/// <summary>
		/// Stays false until every Add in loadErrCodeTable has run, and it is set only there.
		/// </summary>
		public static bool errTableInit = false;
		/// <summary>
		/// Hashtable.Add throws on a key that is already present, so this must run only once.
		/// getCodeError ensures that by checking errTableInit first.
		/// </summary>
		public static void loadErrCodeTable() {
			Debug.Log ("loading errortable");

			// Each constant is registered with its own name as the text. A new constant needs a
			// matching Add here, or looking it up returns null.
			errCodeTable.Add (FATAL_EXCEPTION, "FATAL_EXCEPTION");
			errCodeTable.Add (HEADER_PASSWORD_REQUIRED, "HEADER_PASSWORD_REQUIRED");
			errCodeTable.Add (HEADER_PASSWORD_INVALID, "HEADER_PASSWORD_INVALID");
			errCodeTable.Add (HEADER_MESSAGE_REQUIRED, "HEADER_MESSAGE_REQUIRED");
			errCodeTable.Add (ENCRYPTION_INVALID, "ENCRYPTION_INVALID");
			errCodeTable.Add (OPERATION_CODE_REQUIRED, "OPERATION_CODE_REQUIRED");
			errCodeTable.Add (OPERATION_CODE_INVALID, "OPERATION_CODE_INVALID");
			errCodeTable.Add (PARSING_FAILED, "PARSING_FAILED");
			errCodeTable.Add (GAME_KEY_REQUIRED, "GAME_KEY_REQUIRED");
			errCodeTable.Add (GAME_SECRET_REQUIRED, "GAME_SECRET_REQUIRED");
			errCodeTable.Add (GAME_NOT_FOUND, "GAME_NOT_FOUND");
			errCodeTable.Add (GAME_LOGIN_FAILED, "GAME_LOGIN_FAILED");
			errCodeTable.Add (USER_KEY_REQUIRED, "USER_KEY_REQUIRED");
			errCodeTable.Add (USER_PASSWORD_REQUIRED, "USER_PASSWORD_REQUIRED");
			errCodeTable.Add (USER_NOT_FOUND, "USER_NOT_FOUND");
			errCodeTable.Add (USER_NICK_REPEATED, "USER_NICK_REPEATED");
			errCodeTable.Add (USER_NICK_REQUIRED, "USER_NICK_REQUIRED");
			errCodeTable.Add (USER_COUNTRY_REQUIRED, "USER_COUNTRY_REQUIRED");
			errCodeTable.Add (USER_REGION_REQUIRED, "USER_REGION_REQUIRED");
			errCodeTable.Add (USER_LOGIN_FAILED, "USER_LOGIN_FAILED");
			errCodeTable.Add (USER_COUNTRY_INVALID, "USER_COUNTRY_INVALID");
			errCodeTable.Add (USER_REGION_INVALID, "USER_REGION_INVALID");
			errCodeTable.Add (USER_GENDER_INVALID, "USER_GENDER_INVALID");
			errCodeTable.Add (USER_DEVICE_UUID_REQUIRED, "USER_DEVICE_UUID_REQUIRED");
			errCodeTable.Add (GOAL_KEY_REQUIRED, "GOAL_KEY_REQUIRED");
			errCodeTable.Add (GOAL_NOT_FOUND, "GOAL_NOT_FOUND");
			errCodeTable.Add (GOAL_NOT_OWNED, "GOAL_NOT_OWNED");
			errCodeTable.Add (GOAL_ALREADY_ACHIEVED, "GOAL_ALREADY_ACHIEVED");
			errCodeTable.Add (PLAYER_CONFIGURATION_REQUIRED, "PLAYER_CONFIGURATION_REQUIRED");
			errCodeTable.Add (LEADERBOARD_KEY_REQUIRED, "LEADERBOARD_KEY_REQUIRED");
			errCodeTable.Add (LEADERBOARD_NOT_FOUND, "LEADERBOARD_NOT_FOUND");
			errCodeTable.Add (LEADERBOARD_NOT_OWNED, "LEADERBOARD_NOT_OWNED");
			errCodeTable.Add (SCORE_VALUE_REQUIRED, "SCORE_VALUE_REQUIRED");
			errCodeTable.Add (RANKING_START_NOT_FOUND, "RANKING_START_NOT_FOUND");
			errCodeTable.Add (RANKING_COUNT_REQUIRED, "RANKING_COUNT_REQUIRED");
			errCodeTable.Add (RANKING_COUNT_INVALID, "RANKING_COUNT_INVALID");
			errCodeTable.Add (RANKING_TYPE_INVALID, "RANKING_TYPE_INVALID");
			errCodeTable.Add (RANKING_REVERSED_REQUIRED, "RANKING_REVERSED_REQUIRED");
			errCodeTable.Add (MATCH_KEY_REQUIRED, "MATCH_KEY_REQUIRED");
			errCodeTable.Add (MATCH_TYPE_REQUIRED, "MATCH_TYPE_REQUIRED");
			errCodeTable.Add (MATCH_SKILL_REQUIRED, "MATCH_SKILL_REQUIRED");
			errCodeTable.Add (MATCH_NOT_FOUND, "MATCH_NOT_FOUND");
			errCodeTable.Add (BOT_TYPE_REQUIRED, "BOT_TYPE_REQUIRED");
			errCodeTable.Add (BOT_SKILL_REQUIRED, "BOT_SKILL_REQUIRED");
			errCodeTable.Add (BOT_SKILL_INVALID, "BOT_SKILL_INVALID");
			errCodeTable.Add (BOT_MATCH_REQUIRED, "BOT_MATCH_REQUIRED");
			errCodeTable.Add (BOT_ACCEPT_OWN_REQUIRED, "BOT_ACCEPT_OWN_REQUIRED");
			errCodeTable.Add (BOT_GAP_SIZE_INVALID, "BOT_GAP_SIZE_INVALID");
			errCodeTable.Add (BOT_NOT_FOUND, "BOT_NOT_FOUND");
			errCodeTable.Add (COUNTRY_REQUIRED, "COUNTRY_REQUIRED");
			errCodeTable.Add (ADVERTISE_TYPE_INVALID, "ADVERTISE_TYPE_INVALID");
			errCodeTable.Add (ADVERTISE_NOT_FOUND, "ADVERTISE_NOT_FOUND");
			errCodeTable.Add (ADVERTISE_KEY_REQUIRED, "ADVERTISE_KEY_REQUIRED");
			errCodeTable.Add (SERVER_FAILED, "SERVER_FAILED");
			errCodeTable.Add (CONNECTION_FAILED, "CONNECTION_FAILED");

			// Set only after all entries are in, so later getCodeError calls skip the fill.
			errTableInit = true;
		}


		/// <summary>
		/// For example, 303 returns "USER_NOT_FOUND", and 999 returns null because no constant has
		/// that value.
		/// </summary>
		public static string getCodeError(int code) {
			if (!errTableInit) {
					loadErrCodeTable ();
			}
			// The Hashtable indexer returns null for a missing key, and the string cast keeps it
			// null rather than throwing.
			return (string)errCodeTable [code];
			
		}
		
	}
}
