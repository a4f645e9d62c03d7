/*
 * Defines the request objects of the client SDK. Each subclass of SDKRequest carries an operation
 * code and answers four questions: how its parameters render as a #-separated string, whether it
 * needs a user login, what cache key it has, and whether it can be buffered. Subclasses built with
 * an Authentication copy its credentials into the base fields. getResponseType maps an operation
 * code to the Responses class expected back. Deserialize rebuilds a bufferable request from its
 * JSON by reading the operation code first, and BatchRequest turns a list of requests into a list
 * of JSON strings.
 */
using UnityEngine;
using JsonFx.Json;
using System;
using System.Collections.Generic;

namespace clientPlatform
{
	public class Requests
	{
		const string host = "https://platform.example/api/v1/";

		/// <summary>
		/// Each endpoint constant spells out the whole address instead of building on host, so a
		/// change of host has to be made in every one of them.
		/// </summary>
		public const string pageConexion = "https://platform.example/api/v1/execute/login";
		
		public const string pageSessionPlayer = "https://platform.example/api/v1/execute/logged/player";

		public const string pageSessionGame ="https://platform.example/api/v1/execute/logged/game";
		public const string pageBatch ="https://platform.example/api/v1/execute/batch";
		public const string pageStatic ="https://platform.example/api/v1/execute/unlogged";

		public Requests ()
		{
		}
		public static string parseDateTime(DateTime input)
		{
			return "hhmmssddmmyyyy";

		}

		public static string parseDateTime(DateTime? input)
		{
			return "hhmmssddmmyyyy";
			
		}
		/// <summary>
		/// JsonWriter writes the public fields of a subclass, and Deserialize later finds the type
		/// by searching that JSON text for the field name operation, so renaming operation breaks
		/// the rebuilding of buffered requests.
		/// </summary>
		public abstract class SDKRequest
		{
			
			/// <summary>
			/// getResponseType and Deserialize use these codes as case labels, so two codes with
			/// the same value cannot both appear in one switch, and changing a number changes what
			/// is written into the operation field of the JSON.
			/// </summary>
			public const int LEADERBOARD_GET_NAMES=3; 
			
			//ranking
			public const int SCORE_CREATE=4;
			public const int SCORE_GET_RANKING=5;
			//achievement
			public const int ACHIEVEMENT_GET_ALL=28;
			public const int ACHIEVEMENT_CREATE=29;
			//player configuration
			public const int PLAYER_SET_CONFIGURATION=30;
			public const int PLAYER_GET_CONFIGURATION=31;
			//game
			public const int GAME_GET=32;
			//user card management
			public const int USER_GET=36; 
			public const int USER_UPDATE=37; 
			public const int USER_CREATE=38; 
			
			//countries
			public const int COUNTRIES_GET_ALL=61;
			public const int REGION_BY_COUNTRY=62;
			
			
			//Match
			public const int MATCH_CREATE=71; 
			public const int MATCH_UPDATE=72; 
			public const int MATCH_GET=73; 
			public const int MATCH_GET_STATS=74;
			
			
			//Bot
			public const int BOT_CREATE=101; 
			public const int BOT_GET=102; 
			
			//Ad
			public const int AD_GET=201; 
			
			//Ad hit
			public const int AD_HIT_CREATE_CLICK=301; 
			
			
			
			/// <summary>
			/// This is set by the base constructor that takes an Authentication, or by JsonReader
			/// on a parameterless instance; it stays 0 otherwise, and 0 matches no case in
			/// getResponseType or Deserialize.
			/// </summary>
			public int operation;//operation cod
			
			
			//after login, all request need authentication
			public string userKey;//unique user identifier, seted on login after 
			/// <summary>
			/// The four credential fields hold the values the Authentication had at construction,
			/// so later reassigning that object's fields does not change a request already built.
			/// </summary>
			public string userPass;// authenticator user, seted on login after 
			public string gameKey;
			public string gamePass;
			
			
			
			/// <summary>
			/// Requests without parameters return an empty string or a single #, so tostring gives
			/// #36 for UserGetRequest and #32# for GameGetRequest.
			/// </summary>
			public abstract override string ToString();//must return tostring only with parameters separated with #, op alredy set
			
			public abstract bool needUserAuth();//some requests can be done without loging
			
			/// <summary>
			/// The non-null keys built in the subclasses contain the operation code, either alone
			/// or followed by the request's parameters.
			/// </summary>
			public abstract string getCacheKey();//null: no se cachea peticion
			
			/// <summary>
			/// Only ScoreCreateRequest, AchievementCreateRequest, PlayerSetConfigurationRequest and
			/// BotCreateRequest return true.
			/// </summary>
			public abstract bool canBeBufered();//puede ejecutarse una vez sin conexión
			
			
			
			public SDKRequest()//always need an empty contructot to fill the resquest from json
			{
				
			}
			
			
			
			/// <summary>
			/// auth must not be null, because its four fields are read directly. Null values inside
			/// it are copied as null and make hasUserLogin return false.
			/// </summary>
			public SDKRequest(int op, Authentication auth)
			{
				
				this.operation=op;
				
				this.userKey = auth.userKey;
				this.userPass = auth.userPass;
				this.gameKey=auth.gameKey;
				this.gamePass=auth.gamePass;
			}
			
			
			/// <summary>
			/// This method is lower-case and different from ToString: it puts # and the code in
			/// front of the subclass string. For a ScoreCreateRequest with key lb and value 50 it
			/// gives #4#lb#50#.
			/// </summary>
			public string tostring()
			{
				
				return "#" + operation +this.ToString();
				
			}
			/// <summary>
			/// This is the same test as Authentication.hasUserLogin, applied to the copied values.
			/// Only null counts as missing, so an empty string passes.
			/// </summary>
			public bool hasUserLogin()
			{
				return userKey!=null && userPass!=null;
			}

			
			/// <summary>
			/// Returns the Responses class that a reply to this operation is read into. The match
			/// codes 71 to 74, the ad codes 201 and 301 and the code 0 have no case here and return
			/// null.
			/// </summary>
			public Type getResponseType()
			{
				
				switch(this.operation)
				{
				case UserCreateRequest.USER_CREATE:
					return typeof( Responses.UserCreateResponse);
				case LeaderboardGetNamesRequest.LEADERBOARD_GET_NAMES: 
					return typeof( Responses.LeaderboardGetNamesResponse);
				
				case ScoreCreateRequest.SCORE_CREATE:
				return typeof(Responses.ScoreCreateResponse);
				case ScoreGetRankingRequest.SCORE_GET_RANKING:
					return typeof(Responses.ScoreGetRankingResponse);
				
				case AchievementGetAllRequest.ACHIEVEMENT_GET_ALL:
					return typeof(Responses.AchievementGetAllResponse);
				case AchievementCreateRequest.ACHIEVEMENT_CREATE:
					return typeof(Responses.AchievementCreateResponse);
					
				case PlayerSetConfigurationRequest.PLAYER_SET_CONFIGURATION:
					return typeof(Responses.PlayerSetConfigurationResponse);
				case PlayerGetConfigurationRequest.PLAYER_GET_CONFIGURATION:
					return typeof(Responses.PlayerGetConfigurationResponse);

				case GameGetRequest.GAME_GET:
					return typeof(Responses.GameGetResponse);

				case UserGetRequest.USER_GET:
					return typeof(Responses.UserGetResponse);
				case UserUpdateRequest.USER_UPDATE:
					return typeof(Responses.UserUpdateResponse);
					
				case CountriesGetRequest.COUNTRIES_GET_ALL:
					return typeof(Responses.CountriesResponse);
			
              	case RegionsGetRequest.REGION_BY_COUNTRY:
					return typeof(Responses.RegionsResponse);
				
				case BotCreateRequest.BOT_CREATE:
					return typeof(Responses.BotCreateResponse);
				case BotGetRequest.BOT_GET:
					return typeof(Responses.BotGetResponse);
				}
				
				return null;
			}
			
			
			/**************************************************************************/
			/****                 Static request deserializacion                 *****/
			/**************************************************************************/
		
		public static SDKRequest Deserialize(string input)
		{
			
			// The code is found by a text search before any typed parsing, because JsonReader
			// needs the target type up front. The search string is 12 characters long, so indexOp
			// lands just after the colon, and the number runs to the next comma, which means
			// another field must follow operation. For example,
			// {"operation":4,"leaderboardKey":...} gives aux starting with 4, a comma at index 1,
			// the code 4, and so a ScoreCreateRequest.
			Debug.Log("sdkRequest deserializando intentando buscar operation");
			int indexOp=input.IndexOf("\"operation\":") + 12;
			Debug.Log("encontrado operation en index" + indexOp);
			string aux=input.Substring(indexOp);
			int index=aux.IndexOf(",");
			Debug.Log("encontrado operation int:" + aux.Substring(0,index));
			int operation=System.Convert.ToInt32(aux.Substring(0,index));
			// Only the four bufferable operations are handled, and they are the only request
			// classes with a parameterless constructor for JsonReader to use. Any other code
			// returns null.
			switch(operation)
			{
			case ScoreCreateRequest.SCORE_CREATE :
				{
					Debug.Log("es un scroe create");
					ScoreCreateRequest request=JsonReader.Deserialize<ScoreCreateRequest>(input);
					return request;
				}
				
			
			case AchievementCreateRequest.ACHIEVEMENT_CREATE :
				{
					Debug.Log("es un achievement create");
					AchievementCreateRequest request=JsonReader.Deserialize<AchievementCreateRequest>(input);
					return request;
				}

			case PlayerSetConfigurationRequest.PLAYER_SET_CONFIGURATION :
			{
				Debug.Log("es un playersetConfig");
				PlayerSetConfigurationRequest request=JsonReader.Deserialize<PlayerSetConfigurationRequest>(input);
				return request;
			}

			case BotCreateRequest.BOT_CREATE :
			{
				Debug.Log("es un bot create");
				BotCreateRequest request=JsonReader.Deserialize<BotCreateRequest>(input);
				return request;
			}
				
				
			}
			
			return null;
		}
		
		
	}
	
		/**************************************************************/
		/*                      Leaderboard      GetNames                */
		/**************************************************************/
		
		
		
		public class LeaderboardGetNamesRequest: SDKRequest
		{
			
			/// <summary>
			/// This request takes no parameters, so every instance has the same cache key, 3.
			/// </summary>
			public LeaderboardGetNamesRequest(Authentication auth):base(LEADERBOARD_GET_NAMES, auth)
			{
				
			}
			
			public override string ToString()
			{
				return string.Empty;
			}
			
			
			public override string getCacheKey()//null: no se cachea peticion
			{
				return operation.ToString();
			}
			
			public override bool canBeBufered()
			{
				return false;
			}
			
			/// <summary>
			/// Five requests return false here and can run without a user login: this one,
			/// UserCreateRequest, GameGetRequest, CountriesGetRequest and RegionsGetRequest.
			/// </summary>
			public override bool needUserAuth()//some requests can be done without loging
			{
				return false;
			}
			
		}
		
		
		
		

		
		/**************************************************************/
		/*                           Score Create                     */
		/**************************************************************/
		
		public class ScoreCreateRequest: SDKRequest
		{
			/// <summary>
			/// JsonWriter writes these public fields and Deserialize fills them back, so renaming
			/// one changes the shape of the buffered JSON.
			/// </summary>
			public string leaderboardKey;
			public long value;
			
			/// <summary>
			/// When JsonReader uses this constructor, the operation and credentials come from the
			/// JSON and not from an Authentication.
			/// </summary>
			public ScoreCreateRequest()
			{
			}
			
			public ScoreCreateRequest(string leaderboardKey, long value, Authentication auth)
				:base(SCORE_CREATE, auth)
			{
				this.leaderboardKey = leaderboardKey;
				this.value = value;
			}
			
			/// <summary>
			/// A null leaderboardKey joins as an empty string, giving ##50# for the value 50.
			/// </summary>
			public override string ToString()
			{
				return "#" + this.leaderboardKey +"#" + value + "#";
			}
			
			public override string getCacheKey()//null: no se cachea peticion
			{
				return null;
			}
			
			public override bool canBeBufered()
			{
				return true;
			}
			
			public override bool needUserAuth()//some requests can be done without loging
			{
				return true;
			}
			
		}
		
		
		
		
		/**************************************************************/
		/*                           Score Ranking                    */
		/**************************************************************/
		
		public class ScoreGetRankingRequest: SDKRequest
		{
			
			/// <summary>
			/// These are the allowed values of rankingType; the constructor checks the argument
			/// against them with string equality.
			/// </summary>
			public const string HISTORICAL_GLOBAL="historical_global";
			public const string HISTORICAL_NATIONAL="historical_national";
			public const string HISTORICAL_LOCAL="historical_local";
			public const string WEEKLY_GLOBAL="weekly_global";
			public const string WEEKLY_NATIONAL="weekly_national";
			public const string WEEKLY_LOCAL="weekly_local";
			
			public string rankingType;// HISTORICAL_GLOBAL,HISTORICAL_NATIONAL,HISTORICAL_LOCAL,WEEKLY_GLOBAL,WEEKLY_NATIONAL,WEEKLY_LOCAL
			public string leaderboardKey;
			public string start;
			public int count;
			public bool reversed;
			
			public ScoreGetRankingRequest(string rankingType, string leaderboardKey, string start, int count,bool reversed, Authentication auth)
				:base(SCORE_GET_RANKING, auth)
			{
				// An unknown rankingType is only logged as an error. The value is still stored and
				// sent as it is.
				if (rankingType!=HISTORICAL_GLOBAL && rankingType!=HISTORICAL_NATIONAL && rankingType!=HISTORICAL_LOCAL && rankingType!=WEEKLY_GLOBAL && rankingType!=WEEKLY_NATIONAL && rankingType!=WEEKLY_LOCAL)
				{
					Debug.LogError("Constructing a ScoreGetRankingRequest with a rankingType invalid. Please use declared rankingTypes in ScoreGetRankingRequest");
				}
				
				this.rankingType=rankingType;
				this.leaderboardKey=leaderboardKey;
				this.start=start;
				this.count=count;
				this.reversed=reversed;
			}
			
			public override string ToString()
			{
				// Booleans are written as lower-case words. For example, weekly_global with key
				// lb, start 0, count 10 and reversed false gives #weekly_global#lb#0#10#false#.
				return "#" + this.rankingType +"#"+this.leaderboardKey +"#"+start+ "#"+ count+"#"+(reversed?"true":"false") +"#";
			}
			
			public override string getCacheKey()//null: no se cachea peticion
			{
				// The key is the ToString text with #5 in front, for example
				// #5#weekly_global#lb#0#10#false#, so each combination of the five parameters gets
				// its own key.
				return "#" +   operation.ToString() +"#"+this.rankingType +"#"+this.leaderboardKey +"#"+start+ "#"+ count+"#"+(reversed?"true":"false") +"#";
			}
			
			public override bool canBeBufered()
			{
				return false;
			}
			
			public override bool needUserAuth()//some requests can be done without loging
			{
				return true;
			}
			
		}
		
		
		/**************************************************************/
		/*                           Achievement GetAll                */
		/**************************************************************/
		
		public class AchievementGetAllRequest: SDKRequest
		{
			
			public AchievementGetAllRequest(Authentication auth):base(ACHIEVEMENT_GET_ALL, auth)
			{
				
			}
			
			public override string ToString()
			{
				return string.Empty;
			}
			
			
			public override string getCacheKey()//null: no se cachea peticion
			{
				// The key is the code alone, 28, because there are no parameters.
				return operation.ToString();
			}
			
			public override bool canBeBufered()
			{
				return false;
			}
			
			public override bool needUserAuth()//some requests can be done without loging
			{
				return true;
			}
			
		}
		
		
		/**************************************************************/
		/*                           Achievement Create                */
		/**************************************************************/
		
		
		public class AchievementCreateRequest: SDKRequest
		{
			
			public string goalKey;

			public AchievementCreateRequest()
			{
			}
			
			public AchievementCreateRequest(string goalKey, Authentication auth)
				:base(ACHIEVEMENT_CREATE, auth)
			{
				this.goalKey=goalKey;
			}
			
			public override string ToString()
			{
				return "#" + this.goalKey +"#";
			}
			
			public override string getCacheKey()//null: no se cachea peticion
			{
				return null;
			}
			
			public override bool canBeBufered()
			{
				return true;
			}
			
			public override bool needUserAuth()//some requests can be done without loging
			{
				return true;
			}
			
		}
		
		
		
		
		/**************************************************************/
		/*                           Player GetConfiguracion                 */
		/**************************************************************/

		public class PlayerGetConfigurationRequest: SDKRequest
		{
			
			public PlayerGetConfigurationRequest(Authentication auth):base(PLAYER_GET_CONFIGURATION, auth)
			{
			}
			public override string ToString()
			{
				return string.Empty;
			}
			public override string getCacheKey()//null: no se cachea peticion
			{
				// The other reads without parameters return their code as the key; this one
				// returns null.
				return null;
			}
			public override bool canBeBufered()
			{
				return false;
			}
			public override bool needUserAuth()//some requests can be done without loging
			{
				return true;
			}
			
		}
		/**************************************************************/
		/*                           Player SetConfiguracion                 */
		/**************************************************************/
		public class PlayerSetConfigurationRequest: SDKRequest
		{
			/// <summary>
			/// The array is stored by reference, so changes the caller makes to it after
			/// construction show up in this request.
			/// </summary>
			public byte[] configuration;
			
			public PlayerSetConfigurationRequest()
			{
			}
			
			public PlayerSetConfigurationRequest(byte[] config, Authentication auth)
				:base(PLAYER_SET_CONFIGURATION, auth)
			{
				configuration=config;

			}
			
			public override string ToString()
			{
				return "#" + configuration.ToString() +"#";
			}
			
			public override string getCacheKey()//null: no se cachea peticion
			{
				return null;
			}
			
			public override bool canBeBufered()
			{
				return true;
			}
			
			public override bool needUserAuth()//some requests can be done without loging
			{
				return true;
			}
			
		}

		/**************************************************************/
		/*                           UserGet                 */
		/**************************************************************/
		
		public class UserGetRequest: SDKRequest
		{
			
			public UserGetRequest(Authentication auth):base(USER_GET, auth)
			{
			}
			public override string ToString()
			{
				return string.Empty;
			}
			
			
			public override string getCacheKey()//null: no se cachea peticion
			{
				return operation.ToString();
			}
			
			public override bool canBeBufered()
			{
				return false;
			}
			
			public override bool needUserAuth()//some requests can be done without loging
			{
				return true;
			}
			
		}



/**************************************************************/
/*                           UserCreate                */
/**************************************************************/

	public class UserCreateRequest: SDKRequest
	{
		public string deviceUUID;
		public UserCreateRequest(Authentication auth):base(USER_CREATE, auth)
		{
			// The device identifier comes from Unity's SystemInfo at construction, not from a
			// parameter. It is this request's only data field, and ToString returns just #.
			this.deviceUUID=SystemInfo.deviceUniqueIdentifier;
		}
		public override string ToString()
		{
			return "#";
		}

		public override string getCacheKey()//null: no se cachea peticion
		{
			return null;
		}
		
		public override bool canBeBufered()
		{
			return false;
		}
		
		public override bool needUserAuth()//some requests can be done without loging
		{
			return false;
		}
		
	}


/**************************************************************/
/*                           UserUpdate                */
/**************************************************************/

public class UserUpdateRequest: SDKRequest
{
	
	public string nick;
	public string country;
	public string region;
	
	public UserUpdateRequest(string nick,string country, string region, Authentication auth):base(USER_UPDATE, auth)
	{
		this.nick=nick;
		this.country=country;
		this.region=region;
		
		
	}
	public override string ToString()
	{
		// Values are joined as they are, with no escaping, so a # inside nick, country or region
		// adds a separator. For example, nick n1, country c and region r give #n1#c#r#.
		return "#" + this.nick+"#" +this.country+"#" + this.region+"#";
	}
	
	
	public override string getCacheKey()//null: no se cachea peticion
	{
		return null;
	}
	
	public override bool canBeBufered()
	{
		return false;
	}
	
	public override bool needUserAuth()//some requests can be done without loging
	{
		return true;
	}
	
}


		/**************************************************************/
		/*                           GameGet                */
		/**************************************************************/
		
		public class GameGetRequest: SDKRequest
		{
			
			
			
			public GameGetRequest(Authentication auth)
				:base(GAME_GET, auth)
			{
				
			}
			
			
			public override string ToString()
			{
				return "#";
			}
			
			
			public override string getCacheKey()//null: no se cachea peticion
			{
				// The key is the code alone, 32, and it is the same for every instance.
				return operation.ToString();
			}
			
			public override bool canBeBufered()
			{
				return false;
			}
			
			public override bool needUserAuth()//some requests can be done without loging
			{
				return false;
			}
			
		}
		
			/**************************************************************/
			/*                        Countries GET ALL                 */
			/**************************************************************/
			
			public class CountriesGetRequest: SDKRequest
			{
			public CountriesGetRequest(Authentication auth):base(COUNTRIES_GET_ALL, auth)
			{}
			public override string ToString()
			{
				return string.Empty;
			}
			
			
			public override string getCacheKey()//null: no se cachea peticion
			{
				// The key is the code alone, 61.
				return operation.ToString();
			}

			public override bool canBeBufered()
			{
				return false;
			}
			
			public override bool needUserAuth()//some requests can be done without loging
			{
				return false;
			}
			
		}
		
			/**************************************************************/
			/*                        Regions by country                 */
			/**************************************************************/
			
			public class RegionsGetRequest: SDKRequest
			{

			public string country;
			
			public RegionsGetRequest(string country, Authentication auth):base(REGION_BY_COUNTRY, auth)
			{
				this.country=country;
			}
			public override string ToString()
			{
				return string.Empty;
			}
			
			
			public override string getCacheKey()//null: no se cachea peticion
			{
				// The code and the country are joined with no separator: country X gives 62X, and
				// a null country gives just 62.
				return operation.ToString() + country;
			}
			
			public override bool canBeBufered()
			{
				return false;
			}
			
			public override bool needUserAuth()//some requests can be done without loging
			{
				return false;
			}
			
		}
		
	/**************************************************************/
	/*                      Match Create                          */
	/**************************************************************/

	public class MatchCreateRequest: SDKRequest
	{
		public string type;
		public long skill;
		
		/// <summary>
		/// The match requests have no case in getResponseType or Deserialize.
		/// </summary>
		public MatchCreateRequest(string type, long skill, Authentication auth)
			:base(MATCH_CREATE, auth)
		{
			this.type=type;
			this.skill = skill;
		}
		
		public override string ToString()
		{
			// For example, type t with skill 1200 gives #t#1200#.
			return "#" +type+"#"+ this.skill.ToString()+"#";
		}
		
		public override string getCacheKey()//null: no se cachea peticion
		{
			return null;
		}
		
		public override bool canBeBufered()
		{
			return false;
		}
		
		public override bool needUserAuth()//some requests can be done without loging
		{
			return true;
		}
		
	}


	/**************************************************************/
	/*                      Match Get                          */
	/**************************************************************/
	
	
	public class MatchGetRequest: SDKRequest
	{
		public string key;
		
		public MatchGetRequest( string key, Authentication auth)
			:base(MATCH_GET, auth)
		{
			this.key=key;
		}
		
		public override string ToString()
		{
			return "#" + this.key +"#";
		}
		
		public override string getCacheKey()//null: no se cachea peticion
		{
			return null;
		}
		
		public override bool canBeBufered()
		{
			return false;
		}
		
		public override bool needUserAuth()//some requests can be done without loging
		{
			return true;
		}
		
	}


	/**************************************************************/
	/*                      Match Update                          */
	/**************************************************************/
	
	
	public class MatchUpdateRequest: SDKRequest
	{
		public string key;
		public bool wins;
		
		public MatchUpdateRequest( string key, bool wins, Authentication auth)
			:base(MATCH_UPDATE, auth)
		{
			this.key=key;
			this.wins=wins;
		}
		
		public override string ToString()
		{
			// wins is written as a lower-case word, so key k1 with a win gives #k1#true#.
			return "#" + key +"#"+ (wins?"true":"false")+"#";
		}
		
		public override string getCacheKey()//null: no se cachea peticion
		{
			return null;
		}
		
		public override bool canBeBufered()
		{
			return false;
		}
		
		public override bool needUserAuth()//some requests can be done without loging
		{
			return true;
		}
		
	}



	/**************************************************************/
	/*                      Match GetStats                        */
	/**************************************************************/
	
	
	public class MatchGetStatsRequest: SDKRequest
	{
		public string type;
		
		public MatchGetStatsRequest(string type, Authentication auth)
			:base(MATCH_GET_STATS, auth)
		{
			this.type=type;
		}
		
		public override string ToString()
		{
			return "#" + type +"#";
		}
		
		public override string getCacheKey()//null: no se cachea peticion
		{
			return null;
		}
		
		public override bool canBeBufered()
		{
			return false;
		}
		
		public override bool needUserAuth()//some requests can be done without loging
		{
			return true;
		}
		
	}



		/**************************************************************/
			/*                        BOT Create                         */
			/**************************************************************/
			
			
			public class BotCreateRequest: SDKRequest
			{
				public string type;
				public long skill;
				public string match;
				
				public BotCreateRequest()
				{
				}
				
				public BotCreateRequest(string type, long skill, string match,Authentication auth)
					:base(BOT_CREATE, auth)
				{
					this.type=type;
					this.skill = skill;
					this.match = match;
				}
				
				
				
				public override string getCacheKey()//null: no se cachea peticion
				{
					return null;
				}
				
				public override bool canBeBufered()
				{
					return true;
				}
				
				public override string ToString()
				{
					// For example, type t, skill 5 and match m1 give #t#5#m1#. Because this
					// request can be buffered, Deserialize restores all three fields from its
					// JSON.
					return "#" + this.type+"#" + skill+"#" + match+"#";
				}
				
				public override bool needUserAuth()//some requests can be done without loging
				{
 					return true;
				}
				
			}
			
			/**************************************************************/
			/*                        BOT Get                         */
			/**************************************************************/
			
			
			public class BotGetRequest: SDKRequest
			{
				public string type;
				public long skill;
				public bool acceptOwn;
				
				public int gapSize;
				
				public BotGetRequest(string type, long skill,bool acceptOwn, int gapsize ,Authentication auth)
					:base(BOT_GET, auth)
				{
					this.type=type;
					this.skill = skill;
					this.acceptOwn=acceptOwn;
					this.gapSize=gapsize;
				}

				public BotGetRequest(string type, long skill,bool acceptOwn, Authentication auth)
					:base(BOT_GET, auth)
				{
					this.type=type;
					this.skill = skill;
					this.acceptOwn=acceptOwn;
					// This constructor has no gap argument and sets gapSize to 100; the
					// constructor above stores whatever value it is given.
					this.gapSize=100;
				}
							
				
				
				public override string getCacheKey()//null: no se cachea peticion
				
				{
					// Adding an int to a string joins them as text, so operation 102, type t and
					// skill 5 give 102t5. acceptOwn and gapSize are not in the key, so requests
					// that differ only in those share a key.
					return operation+ type+skill;
				}
				
				public override bool canBeBufered()
				{
					
					return false;
				}
				
			
				public override string ToString()
				{
					return "#" + this.type+"#" + skill+"#" ;
				}
				
				public override bool needUserAuth()//some requests can be done without loging
				
				{
					return true;
				}
				
			}
			

/**************************************************************/
/*                        Batch Requests Aggregator                        */
/**************************************************************/


public class BatchRequest
{
	public List<string> requests;
	
	/// <summary>
	/// Each request is kept as its own JSON string, in the same order as lista, and each string
	/// carries the operation field that Deserialize searches for. An empty list gives an empty
	/// requests list.
	/// </summary>
	public BatchRequest(List<SDKRequest> lista)
	{
		Debug.Log("contruyendo batchRequest length=="+lista.Count);
		requests=new List<string>();
		for (int i =0;i<lista.Count;i++)
		{
			requests.Add(JsonWriter.Serialize(lista[i]));
		}
	}

}



/**************************************************************/
/*                        AD Get                         */
/**************************************************************/






public class AdGetRequest: SDKRequest
{
	public string type;
	
	/// <summary>
	/// The ad codes 201 and 301 have no case in getResponseType, which returns null for them.
	/// </summary>
	public AdGetRequest(string type,Authentication auth)
		:base(AD_GET, auth)
	{
		this.type=type;
	}
	
	
	
	public override string getCacheKey()//null: no se cachea peticion
		
	{
		return null;
	}
	
	public override bool canBeBufered()
	{
		
		return false;
	}

	
	public override string ToString()
	{
		return "#" + this.type+"#";
	}
	
	public override bool needUserAuth()//some requests can be done without loging
		
	{
		return true;
	}
	
}
			

/**************************************************************/
/*                        AD Click Hit Create                         */
/**************************************************************/



public class AdHitCreateClickRequest: SDKRequest
{
	public string adKey;

	/// <summary>
	/// This has the same shape as AdGetRequest: one key field, a null cache key, no buffering, and
	/// a user login required.
	/// </summary>
	public AdHitCreateClickRequest(string adKey,Authentication auth)
		:base(AD_HIT_CREATE_CLICK, auth)
	{
		this.adKey=adKey;
	}
	
	
	
	public override string getCacheKey()//null: no se cachea peticion
		
	{
		return null;
	}
	
	public override bool canBeBufered()
	{
		
		return false;
	}
	
	
	public override string ToString()
	{
		return "#" + this.adKey+"#";
	}
	
	public override bool needUserAuth()//some requests can be done without loging
		
	{
		return true;
	}
	
}
			

	}
}
