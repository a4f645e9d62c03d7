/*
 * Defines the reply objects that getResponseType maps requests to. Every reply derives from
 * SDKResponse, which holds an array of error codes and a deferred flag, and done() is true when
 * that array is null or empty. Each subclass adds the public fields of one reply. Its
 * parameterless constructor is the one used to fill it from JSON, and the constructors that take
 * errors build a reply whose data fields keep their defaults. The leaderboard-names, ranking and
 * achievement replies override Sort with a comparer over one numeric field; the base Sort does
 * nothing.
 */
using UnityEngine;
using System.Collections;
using System;
using JsonFx.Json;
using System.Collections.Generic;

/*This class represents all supported responses in the SDK
 */

namespace clientPlatform
{
	public class Responses
	{
		public Responses ()
		{
		}
		// Codes that Scripts sets or checks itself, named for it; each is a code of Errors.
		public enum errorCode { COULDNT_CONNECT = Errors.CONNECTION_FAILED, UNKNOW_ERROR = Errors.SERVER_FAILED, NO_USER_KEY = Errors.USER_KEY_REQUIRED,
			PASSWORD_MISMATCH = Errors.USER_LOGIN_FAILED, BOT_NO_TYPE = Errors.BOT_TYPE_REQUIRED, MATCH_NOT_FOUND = Errors.MATCH_NOT_FOUND,
			GOAL_NOT_FOUND = Errors.GOAL_NOT_FOUND, LEADERBOARD_NOT_FOUND = Errors.LEADERBOARD_NOT_FOUND }
		public class SDKResponse
		{
			/// <summary>
			/// The parameterless constructor starts with an empty array, while the constructors
			/// that take errors keep whatever array they are given, null included.
			/// </summary>
			public int [] errors;
			public bool defered;//if the request could be executo or was bufered
			
			public SDKResponse ()//always need an empty contructot to fill the response from json
			{
				errors =new int[0];
				defered=false;
			}
			
			public SDKResponse(int [] errors,bool defered)
			{
				this.defered = defered;
				this.errors = errors;
			}

			public SDKResponse(bool defered)
			{
				this.defered = defered;
				errors = new int[0];
			}
			
			public SDKResponse(int [] errors)
			{
				defered=false;
				this.errors = errors;
			}

			/// <summary>
			/// A null array counts as no errors, so passing null to an errors constructor still
			/// gives a reply where done() is true.
			/// </summary>
			public bool done() //no errors
			{
				if (errors==null) return true;
				return errors.Length==0;
			}

			/// <summary>
			/// The base version does nothing; the list-holding replies override it to reorder their
			/// list in place.
			/// </summary>
			public virtual void Sort()
			{


			}
		}

		public class BatchResponse
		{
			/// <summary>
			/// The list is created both here and in the constructor, so a new BatchResponse always
			/// starts with an empty, non-null list.
			/// </summary>
			public List<SDKResponse> responses=new List<SDKResponse>();//always need an empty contructot to fill the response from json
			public BatchResponse() {responses=new List<SDKResponse>();}
		}

		/**************************************************************/
		/*                      Leaderboard      GetNames                */
		/**************************************************************/
		
		
		public class LeaderboardGetNamesResponseItem
		{
			public string key=string.Empty;
			public string name=string.Empty;
			public long position;
			public LeaderboardGetNamesResponseItem(string key,string name, long position )
			{
				this.key = key;
				this.name = name;
				this.position = position;
			}
			public LeaderboardGetNamesResponseItem()
			{

			}
		}
		
		public class myLeaderNamesComparer : IComparer<LeaderboardGetNamesResponseItem>  
		{     
			
			/// <summary>
			/// Sorts by ascending position, so positions 3, 1, 2 come out 1, 2, 3. Equal positions
			/// return 0, and List.Sort is not stable, so their relative order may change.
			/// </summary>
			public int Compare(LeaderboardGetNamesResponseItem one,LeaderboardGetNamesResponseItem other)
			{
				if (one.position<other.position) return -1;
				if (one.position==other.position) return 0;
				return 1;
				
			}
			
		}

		public class LeaderboardGetNamesResponse: SDKResponse
		{
			public List<LeaderboardGetNamesResponseItem> leaderboards=new List<LeaderboardGetNamesResponseItem>();//always need an empty contructot to fill the response from json
			
			public LeaderboardGetNamesResponse(int [] errors ,bool defered): base(errors, defered)
			{}
			
			public LeaderboardGetNamesResponse(int [] errors): base(errors,false)
			{}
			
			public LeaderboardGetNamesResponse():base()
			{}
			public override void Sort()
			{
				var myComparer = new myLeaderNamesComparer();
				leaderboards.Sort(myComparer);
			}
			
		}




		/**************************************************************/
		/*                      Score Create                          */
		/**************************************************************/


public class ScoreCreateResponse: SDKResponse
	{
		public string key=string.Empty;
		
		public ScoreCreateResponse(int [] errors ,bool defered): base(errors, defered)
		{}
		
		public ScoreCreateResponse(int [] errors): base(errors,false)
		{}
		
		public ScoreCreateResponse():base()
		{}
		/// <summary>
		/// This override is empty because the reply has no list to order.
		/// </summary>
		public override void Sort()
		{

		}

	}
		
	/**************************************************************/
	/*                      Score Ranking                         */
	/**************************************************************/

public class myScoreComparer : IComparer<ScoreGetRankingResponseItem>  
{     
	bool ascendent;
	public myScoreComparer(bool ascendent)
	{
		this.ascendent = ascendent;
	}
	/// <summary>
	/// With ascendent true the larger value sorts first, so 50 and 90 come out 90, 50; with false
	/// they come out 50, 90.
	/// </summary>
	public int Compare(ScoreGetRankingResponseItem one,ScoreGetRankingResponseItem other)
	{
		if (ascendent)
		{
			if (one.value>other.value) return -1;
			if (one.value==other.value) return 0;
			return 1;
		}else{
			if (one.value>other.value) return 1;
			if (one.value==other.value) return 0;
			return -1;
		}
	}
	
}
public class ScoreGetRankingResponseItem
{
	public string key;
	public long value;
	/// <summary>
	/// DateTime(0) equals DateTime.MinValue; the field keeps that value until it is filled.
	/// </summary>
	public DateTime createTime=new DateTime(0);
	public string playerKey=string.Empty;
	public string playerNick=string.Empty;

}
public class ScoreGetRankingResponse: SDKResponse
{
	/// <summary>
	/// Sort reads this flag to choose the direction passed to myScoreComparer.
	/// </summary>
	public bool ascendent;
	public long bestPlayerScoreValue;//puede ser 0 o -1 si no está entre los primeros
	public double bestPlayerScoreRelativePosition;//sólo si es mayor de 0
	public string bestPlayerScoreKey=string.Empty;
	public DateTime bestPlayerScoreCreateTime=new DateTime(0);
	
	public List<ScoreGetRankingResponseItem> rankingScores=new List<ScoreGetRankingResponseItem>();
	public ScoreGetRankingResponse():base()
	{}	
	public ScoreGetRankingResponse(int [] errors ,bool defered): base(errors, defered)
	{}
	public ScoreGetRankingResponse(int [] errors): base(errors, false)
	{}

	/// <summary>
	/// The order depends on ascendent at the moment Sort runs, so Sort has to be called after that
	/// field is filled.
	/// </summary>
	public override void Sort()
	{
		var myComparer = new myScoreComparer(this.ascendent);
		rankingScores.Sort(myComparer);
	}
	
}




/**************************************************************/
/*                      Achievement GetAll                    */
/**************************************************************/
		public class AchievementGetAllResponseItem
		{
			public string key=string.Empty;
		    public string goalKey=string.Empty;
			public string goalName=string.Empty;//explanatory string
			public string goalDescription=string.Empty;//explanatory string
			public byte[] goalIcon=new byte[0];//logo
			public long goalPosition;//used to sort
			public long goalScore;//value of statistic for achieve
			public DateTime achievementTime=new DateTime(0);
			public bool achieved;

			public AchievementGetAllResponseItem()
			{}
		}

		public class myAchieveComparer : IComparer<AchievementGetAllResponseItem>  
		{     
			
			/// <summary>
			/// Sorts by ascending goalPosition, so positions 2, 0, 1 come out 0, 1, 2. Ties return
			/// 0 and may be reordered.
			/// </summary>
			public int Compare(AchievementGetAllResponseItem one,AchievementGetAllResponseItem other)
			{
				if (one.goalPosition<other.goalPosition) return -1;
				if (one.goalPosition==other.goalPosition) return 0;
				return 1;
				
			}
			
		}

		public class AchievementGetAllResponse: SDKResponse
		{
			public int myAchievements;//cuántos tengo
			public int total;//cuantos existen
			public List<AchievementGetAllResponseItem> achievements=new List<AchievementGetAllResponseItem>();
			
			public AchievementGetAllResponse():base()
			{}
			public AchievementGetAllResponse(int [] errors ,bool defered): base(errors, defered)
			{}
			public AchievementGetAllResponse(int [] errors): base(errors, false)
			{}

			/// <summary>
			/// Logs the whole list as JSON before and after sorting, which serializes every item,
			/// goalIcon bytes included, on each call.
			/// </summary>
			public override void Sort()
			{
				Debug.Log("Achievementgetall sort: before:"+JsonWriter.Serialize(this.achievements));
				var myComparer = new myAchieveComparer();
				this.achievements.Sort(myComparer);
				Debug.Log("Achievementgetall sort: after:"+JsonWriter.Serialize(this.achievements));
			}
		}
		

		
		/**************************************************************/
		/*                      Achievement Create                    */
		/**************************************************************/
		
		public class AchievementCreateResponse: SDKResponse
		{
			public string key=string.Empty;

			public AchievementCreateResponse(): base()
			{}
			public AchievementCreateResponse(int [] errors ,bool defered): base(errors, defered)
			{}
			public AchievementCreateResponse(int [] errors): base(errors, false)
			{}
		}


		/**************************************************************/
		/*                      Player get Configuration              */
		/**************************************************************/

		public class PlayerGetConfigurationResponse: SDKResponse
		{
			/// <summary>
			/// This reply returns the configuration as a string, while
			/// PlayerSetConfigurationRequest sends a byte array.
			/// </summary>
			public string configuration=string.Empty;
			public PlayerGetConfigurationResponse():base()
			{}
			public PlayerGetConfigurationResponse(int [] errors): base(errors, false)
			{}
		}
		/**************************************************************/
		/*                      Player set Configuration              */
		/**************************************************************/
		public class PlayerSetConfigurationResponse: SDKResponse
		{
			public PlayerSetConfigurationResponse():base()
			{}
			public PlayerSetConfigurationResponse(int [] errors): base(errors, false)
			{}
		}





		/**************************************************************/
		/*                      User Get                    */
		/**************************************************************/
		
		public class UserGetResponse: SDKResponse
		{
			public string key=string.Empty;
			public DateTime createTime=new DateTime(0);
			public DateTime updateTime=new DateTime(0);
			public string nick=string.Empty;
			public string country=string.Empty;
			public string region=string.Empty;
			public string status=string.Empty;
			
			public UserGetResponse():base()
			{}
			public UserGetResponse(int [] errors): base(errors, false)
			{}
		}


/**************************************************************/
/*                      User Create                    */
/**************************************************************/

public class UserCreateResponse: SDKResponse
{
	/// <summary>
	/// These strings have no initializer and start as null, while UserGetResponse starts its
	/// strings as empty.
	/// </summary>
	public string key;
	public string password;
	public string nick;
	public string country;
	public string region;
	public string status;

	public UserCreateResponse():base()
	{}
	public UserCreateResponse(int [] errors): base(errors, false)
	{}
}

		/**************************************************************/
		/*                      User Update                    */
		/**************************************************************/
		
		public class UserUpdateResponse: SDKResponse
		{
		    public UserUpdateResponse(int [] errors)  : base(errors, false)
			{}
			public UserUpdateResponse()  : base()
			{}
				
		}


		/**************************************************************/
		/*                      Game Get                    */
		/**************************************************************/
		
		public class GameGetResponse: SDKResponse
		{
			public string key=string.Empty;
			public string developerKey=string.Empty;
			public string name=string.Empty;
			public string description=string.Empty;
			public bool isAndroid;
			public bool isIOS;
			public string category=string.Empty;
			public byte[] icon=new byte[0];
			public string getterAndroid=string.Empty;
			public string getterIOS=string.Empty;
			public string statusDeveloper=string.Empty;
			public string statusPlatform=string.Empty;
			/// <summary>
			/// These three strings start as null, unlike the other strings of this reply, which
			/// start as empty.
			/// </summary>
			public string currentVersion;
			public string minimalVersion;
			public string configuration;


			public GameGetResponse(): base()
			{}
			public GameGetResponse(int [] errors): base(errors, false)
			{}
		}

		/**************************************************************/
		/*                      Countries Get                    */
		/**************************************************************/
		
		public class CountriesResponse: SDKResponse
		{
			public string[] countries=new string[]{};
			
			/// <summary>
			/// The countries and regions replies have only the parameterless constructor; most
			/// other replies here can also be built from an errors array.
			/// </summary>
			public CountriesResponse():base()
			{}
		}
		

		public class RegionsResponse: SDKResponse
		{
			public string[] regions=new string[]{};
			
			public RegionsResponse():base()
			{}
		
		}

		/**************************************************************/
/*                      Match Create                    */
/**************************************************************/

public class MatchCreateResponse: SDKResponse
{
	public string key;

	public MatchCreateResponse():base()
	{}
	public MatchCreateResponse(int [] errors): base(errors, false)
	{}
}


	/**************************************************************/
	/*                      Match Get                    */
	/**************************************************************/
	

	
	public class MatchGetResponse: SDKResponse
	{
		public string acceptor;
		public string room;
		public string status;
		public long acceptorSkill;
		
		public MatchGetResponse():base()
		{}
		public MatchGetResponse(int [] errors): base(errors, false)
		{}
	}






	/**************************************************************/
	/*                      Match Update                    */
	/**************************************************************/
	

	
	public class MatchUpdateResponse: SDKResponse
	{
		
		public MatchUpdateResponse():base()
		{}
		public MatchUpdateResponse(int [] errors): base(errors, false)
		{}

	}





	/**************************************************************/
	/*                      Match Get Stats                   */
	/**************************************************************/
	
	public class MatchGetStatsResponse: SDKResponse
	{
		public long victories;
		public long defeats;
		
		public MatchGetStatsResponse():base()
		{}
		public MatchGetStatsResponse(int [] errors): base(errors, false)
		{}
	}





	/**************************************************************/
	/*                      Bot Create                    */
	/**************************************************************/
	
	public class BotCreateResponse: SDKResponse
	{
		
		
		public BotCreateResponse(int [] errors): base(errors, false)
		{}
		public BotCreateResponse():base()
		{}

		
	}




	
	/**************************************************************/
	/*                      Bot Get                    */
	/**************************************************************/
	
	public class BotGetResponse: SDKResponse
	{
		
		public string userKey;
		public string userNick;
		public string match;
		public long skill;

		
		public BotGetResponse(int [] errors ,bool defered): base(errors,defered)
		{
		}
		
		public BotGetResponse(int [] errors): base(errors, false)
		{
		}
		public BotGetResponse():base()
		{}
		
	}
	

/**************************************************************/
/*                      AD Get                    */
/**************************************************************/

public class AdGetResponse: SDKResponse
{
	
	public string key;
	public string gameKey;
	public string urlAndroid;
	public string urlIos;
	public string image;
	
	public AdGetResponse(int [] errors ,bool defered): base(errors,defered)
	{
	}
	
	public AdGetResponse(int [] errors): base(errors, false)
	{
	}
	public AdGetResponse():base()
	{}
	
}




/**************************************************************/
/*                      AD Click Hit Create                    */
/**************************************************************/

public class AdHitCreateClickResponse: SDKResponse
{
	
	
	public AdHitCreateClickResponse(int [] errors ,bool defered): base(errors,defered)
	{
	}
	
	public AdHitCreateClickResponse(int [] errors): base(errors, false)
	{
	}
	public AdHitCreateClickResponse():base()
	{}
	
}


	
		/// <summary>
		/// Carries only the errors and deferred flag of SDKResponse, and it has no case in
		/// getResponseType.
		/// </summary>
		public class LoginResponse: SDKResponse
		{
			public LoginResponse(int [] errors): base(errors, false)
			{}

			public LoginResponse():base()
			{}
		}





	
	}
}
