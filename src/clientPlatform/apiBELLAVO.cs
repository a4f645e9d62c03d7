/*
 * Exposes the game service as Unity coroutines. Each request method first checks its arguments
 * locally; if a check fails, it calls the callback at once with an error response and stops
 * without a network call. Otherwise it builds the matching Requests object and yields
 * AccountManager.doRequest with the callback, the endpoint and the request's canBeBufered result.
 * The caller's coroutine therefore resumes only after that call finishes. Awake adds the
 * AccountManager, so it must run before any request method; country and region lookups read
 * CountriesLoader synchronously.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Xml.Serialization;
using UnityEngine;

namespace clientPlatform {
	using Ionic.Zlib;
	using JsonFx.Json;
	using Requests;
	
	public class apiBELLAVO:MonoBehaviour {
		
		/// <summary>
		/// Added in Awake rather than looked up, so each GameObject carrying this component gets
		/// its own AccountManager.
		/// </summary>
		private AccountManager 		accountManager;
		
		/// <summary>
		/// Turns off both UnityDebug overloads; the direct Debug.Log calls in the request methods
		/// still print.
		/// </summary>
		public bool debug = true;
	
		/// <summary>
		/// Appends the JSON form of aux to the message; the serialization only runs when debug is
		/// on.
		/// </summary>
		private void UnityDebug(string input, object aux){
			if (debug){
				UnityDebug(input+JsonWriter.Serialize(aux));
			}
		}
		
		private void UnityDebug(string input){
			if (debug){
				Debug.Log("Apig4m3RS: "+input);	
			}
		}		
		
		/// <summary>
		/// DontDestroyOnLoad keeps this GameObject, and the AccountManager just added to it, across
		/// scene loads.
		/// </summary>
		private void Awake() {
			accountManager = this.gameObject.AddComponent<AccountManager>();
			DontDestroyOnLoad(this);
			if ("lorleza".Equals (null)){
				Debug.LogError("you must configure game parameters in BELLAVO TAB in Editor prior to use it");
				Destroy(this,0);
			}
			UnityDebug("Awaked!!!");
		}
		
		/// <summary>
		/// Only type is checked; skill and acceptOwn are sent unchecked. A null or whitespace type
		/// such as "  " yields one BOT_TYPE_REQUIRED error.
		/// </summary>
		public IEnumerator getBot(string type, long skill, bool acceptOwn, Action<Responses.BotGetResponse> action){
				ErrorList lista_errores = new ErrorList();
				lista_errores.rejectIfEmpty(type,new Error(Error.BOT_TYPE_REQUIRED,String.Empty));
				if (lista_errores.Length()>0 ){
					// The callback runs synchronously here, before the coroutine has yielded once.
					action(new Responses.BotGetResponse(lista_errores));
					yield break;
				}
				BotGetRequest request = new BotGetRequest(type,skill,acceptOwn);
				UnityDebug("getBot constructed request: ",request);
				// The request's own canBeBufered result becomes doRequest's last argument, whereas
				// Batch.process always passes true when it replays.
				yield return StartCoroutine(accountManager.doRequest<Responses.BotGetResponse>(action,request,"https://gameservice.example/api/v1/getBot",request.canBeBufered())); 
		}
		
		/// <summary>
		/// Both checks run before the early exit, so an empty type and an empty match give two
		/// errors in one response, BOT_TYPE_REQUIRED first.
		/// </summary>
		public IEnumerator setBot(string type, long skill, string match,Action<Responses.BotCreateResponse> action){
				ErrorList lista_errores = new ErrorList();
				lista_errores.rejectIfEmpty(type,new Error(Error.BOT_TYPE_REQUIRED,String.Empty));
				lista_errores.rejectIfEmpty(match,new Error(Error.BOT_MATCH_REQUIRED,String.Empty));
				if (lista_errores.Length()>0 ){
					action(new Responses.BotCreateResponse(lista_errores));
					yield break;
				}
			
				BotCreateRequest request = new BotCreateRequest(type,skill,match);
				Debug.Log ("API: setBot llamando a accoutnmaneger");
				// createBot is one of the four endpoints Batch.process can replay from its saved
				// queue.
				yield return StartCoroutine(accountManager.doRequest<Responses.BotCreateResponse>(action,request,"https://gameservice.example/api/v1/createBot",request.canBeBufered())); 
		}
		
		/// <summary>
		/// Takes no arguments, so nothing is validated and the request always goes to
		/// AccountManager.
		/// </summary>
		public IEnumerator getAchievements (Action <Responses.AchievementGetAllResponse> action){
				AchievementGetAllRequest request = new AchievementGetAllRequest();
				Debug.Log ("API: getAchievements llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.AchievementGetAllResponse>(action,request,"https://gameservice.example/api/v1/getAllAchievements",request.canBeBufered())); 
		}
		
		public IEnumerator setAchievements (string goalKey, Action <Responses.AchievementCreateResponse> action){
				// The key is logged before it is checked, so rejected calls also show in the debug
				// output.
				UnityDebug ("setAchievement goalkey:"+goalKey);
				ErrorList lista_errores = new ErrorList();
				lista_errores.rejectIfEmpty(goalKey,new Error(Error.GOAL_KEY_REQUIRED,String.Empty));
				if (lista_errores.Length()>0 ){
					action(new Responses.AchievementCreateResponse(lista_errores));
					yield break;
				}
				AchievementCreateRequest request = new AchievementCreateRequest(goalKey);
				Debug.Log ("API: setAchievement llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.AchievementCreateResponse>(action,request,"https://gameservice.example/api/v1/createAchievement",request.canBeBufered())); 
		}
		
		/// <summary>
		/// Like getAchievements, this and the next two methods build an argument-free request and
		/// go straight to AccountManager.
		/// </summary>
		public IEnumerator getGame (Action <Responses.GameGetResponse> action){
				GameGetRequest request = new GameGetRequest();
				Debug.Log ("API: getGame llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.GameGetResponse>(action,request,"https://gameservice.example/api/v1/getGame",request.canBeBufered())); 
		}
		
		public IEnumerator getNamesLeaderboard (Action <Responses.LeaderboardGetNamesResponse> action){
				LeaderboardGetNamesRequest request = new LeaderboardGetNamesRequest();
				Debug.Log ("API: getNamesLeaderboard llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.LeaderboardGetNamesResponse>(action,request,"https://gameservice.example/api/v1/getLeaderboardsNames",request.canBeBufered())); 
		}
		
		public IEnumerator getConfigPlayer (Action <Responses.PlayerGetConfigurationResponse> action){
				PlayerGetConfigurationRequest request = new PlayerGetConfigurationRequest();
				Debug.Log ("API: getConfigPlayer llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.PlayerGetConfigurationResponse>(action,request,"https://gameservice.example/api/v1/getPlayerConfiguration",request.canBeBufered())); 
		}
		
		
		/// <summary>
		/// rejectIfEmpty takes strings, so a byte array's null or zero length is tested here and
		/// reported through addError.
		/// </summary>
		public IEnumerator setConfigPlayer (byte[] config, Action <Responses.PlayerSetConfigurationResponse> action){
				ErrorList lista_errores = new ErrorList();
				if (config == null || config.Length==0){
					lista_errores.addError(new Error(Error.PLAYER_CONFIGURATION_REQUIRED,String.Empty));
				}
				if (lista_errores.Length()>0 ){
					action(new Responses.PlayerSetConfigurationResponse(lista_errores));
					yield break;
				}
				Requests.PlayerSetConfigurationRequest request = new PlayerSetConfigurationRequest(config);
				Debug.Log ("API: setConfigPlayer llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.PlayerSetConfigurationResponse>(action,request,"https://gameservice.example/api/v1/setPlayerConfiguration",request.canBeBufered())); 
		}

		/// <summary>
		/// Only the leaderboard key is checked; any long value, zero or negative included, is sent.
		/// </summary>
		public IEnumerator setScore (string leaderboardKey, long valor, Action <Responses.ScoreCreateResponse> action){
				ErrorList lista_errores = new ErrorList();
				lista_errores.rejectIfEmpty(leaderboardKey,new Error(Error.LEADERBOARD_KEY_REQUIRED,String.Empty));
				if (lista_errores.Length()>0 ){
					action(new Responses.ScoreCreateResponse(lista_errores));
					yield break;
				}
			
				Requests.ScoreCreateRequest request = new ScoreCreateRequest(leaderboardKey,valor);
				Debug.Log ("API: setScore llamando a accoutnmaneger");
				// createScore, with createAchievement, setPlayerConfiguration and createBot, forms
				// the set of endpoints Batch.process knows how to replay.
				yield return StartCoroutine(accountManager.doRequest<Responses.ScoreCreateResponse>(action,request,"https://gameservice.example/api/v1/createScore",request.canBeBufered())); 
		}
		
		/// <summary>
		/// The six ranking methods share one endpoint and differ only in the first constructor
		/// argument; start and count are passed unchecked. For example,
		/// getGlobalHistoricalRanking("", null, 10, false, cb) calls cb with a single
		/// LEADERBOARD_KEY_REQUIRED error and sends nothing.
		/// </summary>
		public IEnumerator getGlobalHistoricalRanking (string leaderboardKey, string start, int count, bool reversed, Action <Responses.ScoreGetRankingResponse> action){
				ErrorList lista_errores = new ErrorList();
				lista_errores.rejectIfEmpty(leaderboardKey,new Error(Error.LEADERBOARD_KEY_REQUIRED,String.Empty));
				if (lista_errores.Length()>0 ){
					UnityDebug("getglobalhistorical devolviendo error!!!");
					action(new Responses.ScoreGetRankingResponse(lista_errores));
					yield break;
				}
			
				// The argument order is variant, leaderboard key, start, count, reversed, and the
				// other five ranking methods keep the same order.
				Requests.ScoreGetRankingRequest request = new ScoreGetRankingRequest("historical_global",leaderboardKey,start,count,reversed);
				UnityDebug("getglobalhistorical realizando request!!!");
				Debug.Log ("API: getGlobalHistoricalRanking llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.ScoreGetRankingResponse>(action,request,"https://gameservice.example/api/v1/getScoreRankingSlice",request.canBeBufered())); 
		}

		public IEnumerator getGlobalWeeklyRanking (string leaderboardKey, string start, int count, bool reversed, Action <Responses.ScoreGetRankingResponse> action){
				ErrorList lista_errores = new ErrorList();
				lista_errores.rejectIfEmpty(leaderboardKey,new Error(Error.LEADERBOARD_KEY_REQUIRED,String.Empty));
				if (lista_errores.Length()>0 ){
					action(new Responses.ScoreGetRankingResponse(lista_errores));
					yield break;
				}
				Requests.ScoreGetRankingRequest request = new ScoreGetRankingRequest("weekly_global",leaderboardKey,start,count,reversed);
				Debug.Log ("API: getGlobalWeeklyRanking llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.ScoreGetRankingResponse>(action,request,"https://gameservice.example/api/v1/getScoreRankingSlice",request.canBeBufered())); 
		}

		public IEnumerator getNationalHistoricalRanking (string leaderboardKey, string start, int count, bool reversed, Action <Responses.ScoreGetRankingResponse> action){
				ErrorList lista_errores = new ErrorList();
				lista_errores.rejectIfEmpty(leaderboardKey,new Error(Error.LEADERBOARD_KEY_REQUIRED,String.Empty));
				if (lista_errores.Length()>0 ){
					action(new Responses.ScoreGetRankingResponse(lista_errores));
					yield break;
				}
				Requests.ScoreGetRankingRequest request = new ScoreGetRankingRequest("historical_national",leaderboardKey,start,count,reversed);
				Debug.Log ("API: getNationalHistoricalRanking llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.ScoreGetRankingResponse>(action,request,"https://gameservice.example/api/v1/getScoreRankingSlice",request.canBeBufered())); 
		}
		
		public IEnumerator getNationalWeeklyRanking (string leaderboardKey, string start, int count, bool reversed, Action <Responses.ScoreGetRankingResponse> action){
				ErrorList lista_errores = new ErrorList();
				lista_errores.rejectIfEmpty(leaderboardKey,new Error(Error.LEADERBOARD_KEY_REQUIRED,String.Empty));
				if (lista_errores.Length()>0 ){
					action(new Responses.ScoreGetRankingResponse(lista_errores));
					yield break;
				}
				Requests.ScoreGetRankingRequest request = new ScoreGetRankingRequest("weekly_national",leaderboardKey,start,count,reversed);
				Debug.Log ("API: getNationalWeeklyRanking llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.ScoreGetRankingResponse>(action,request,"https://gameservice.example/api/v1/getScoreRankingSlice",request.canBeBufered())); 
		}
			
		public IEnumerator getLocalHistoricalRanking (string leaderboardKey, string start, int count, bool reversed, Action <Responses.ScoreGetRankingResponse> action){
				ErrorList lista_errores = new ErrorList();
				lista_errores.rejectIfEmpty(leaderboardKey,new Error(Error.LEADERBOARD_KEY_REQUIRED,String.Empty));
				if (lista_errores.Length()>0 ){
					action(new Responses.ScoreGetRankingResponse(lista_errores));
					yield break;
				}
				Requests.ScoreGetRankingRequest request = new ScoreGetRankingRequest("historical_local",leaderboardKey,start,count,reversed);
				Debug.Log ("API: getLocalHistoricalRanking llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.ScoreGetRankingResponse>(action,request,"https://gameservice.example/api/v1/getScoreRankingSlice",request.canBeBufered())); 
		}

		/// <summary>
		/// Last of the six ranking variants. Any change to validation or endpoint has to be
		/// repeated in all six.
		/// </summary>
		public IEnumerator getLocalWeeklyRanking (string leaderboardKey, string start, int count, bool reversed, Action <Responses.ScoreGetRankingResponse> action){
				ErrorList lista_errores = new ErrorList();
				lista_errores.rejectIfEmpty(leaderboardKey,new Error(Error.LEADERBOARD_KEY_REQUIRED,String.Empty));
				if (lista_errores.Length()>0 ){
					action(new Responses.ScoreGetRankingResponse(lista_errores));
					yield break;
				}
				Requests.ScoreGetRankingRequest request = new ScoreGetRankingRequest("weekly_local",leaderboardKey,start,count,reversed);
				Debug.Log ("API: getLocalWeeklyRanking llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.ScoreGetRankingResponse>(action,request,"https://gameservice.example/api/v1/getScoreRankingSlice",request.canBeBufered())); 
		}
		
		
		/// <summary>
		/// createMatch, getMatch, updateMatch and getMatchStat do no local checks. Null or empty
		/// keys and types are sent as given, and the callback is never invoked early.
		/// </summary>
		public IEnumerator createMatch (string type, long skill, Action<Responses.MatchCreateResponse> action){
				Requests.MatchCreateRequest request = new MatchCreateRequest(type,skill);
				Debug.Log ("API: createMatch llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.MatchCreateResponse>(action,request,"https://gameservice.example/api/v1/createMatch",request.canBeBufered())); 
		}
		
		public IEnumerator getMatch (string key, Action<Responses.MatchGetResponse> action){
				Requests.MatchGetRequest request = new MatchGetRequest(key);
				Debug.Log ("API: getMatch llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.MatchGetResponse>(action,request,"https://gameservice.example/api/v1/getMatch",request.canBeBufered())); 
		}
		
		/// <summary>
		/// wins goes out as a plain flag, and key is not checked for null or blank.
		/// </summary>
		public IEnumerator updateMatch (string key, bool wins, Action<Responses.MatchUpdateResponse> action){
				Requests.MatchUpdateRequest request = new MatchUpdateRequest(key,wins);
				Debug.Log ("API: updateMatch llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.MatchUpdateResponse>(action,request,"https://gameservice.example/api/v1/updateMatch",request.canBeBufered())); 
		}
		
		public IEnumerator getMatchStat (string type, Action<Responses.MatchGetStatsResponse> action){
				Requests.MatchGetStatsRequest request = new MatchGetStatsRequest(type);
				Debug.Log ("API: getMatchStat llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.MatchGetStatsResponse>(action,request,"https://gameservice.example/api/v1/getMatchStats",request.canBeBufered())); 
		}
		
		public IEnumerator getInfoUser  (Action<Responses.UserGetResponse> action){
				Requests.UserGetRequest request = new UserGetRequest();
				Debug.Log ("API: getInfoUser llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.UserGetResponse>(action,request,"https://gameservice.example/api/v1/getUser",request.canBeBufered())); 
		}
		
		/// <summary>
		/// Nick, country and region are sent as given, with no check against CountriesLoader.
		/// </summary>
		public IEnumerator updateUser   (string nick, string country, string region, Action<Responses.UserUpdateResponse> action){
				
				Requests.UserUpdateRequest request = new UserUpdateRequest (nick,country,region);
				Debug.Log ("API: updateUser llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.UserUpdateResponse>(action,request,"https://gameservice.example/api/v1/updateUser",request.canBeBufered())); 

		}
		
		/// <summary>
		/// Returns true only when country is a key of the region table and region equals one of its
		/// entries by ordinal, case-sensitive comparison. An unknown country, or a known country
		/// with an unlisted region, gives false.
		/// </summary>
		private bool validateCountryRegion(string country, string region){
			if (!CountriesLoader.getRegions().ContainsKey(country)){
				return false;	
			}
			string []aux = CountriesLoader.getRegions()[country];
			for (int i=0;i<aux.Length;i++){
				if (aux[i].Equals(region)){
					return true;	
				}
			}
			return false;
		}
		
		/// <summary>
		/// Synchronous; no request is made, and the array comes straight from CountriesLoader.
		/// </summary>
		public string[] getCountries (){	
			UnityDebug ("getCountries devuielve:" + CountriesLoader.getCountries().ToString ());
			return CountriesLoader.getCountries();		
		}
		
		/// <summary>
		/// Returns null, not an empty array, for a country missing from the table, so callers must
		/// check the result before indexing it.
		/// </summary>
		public string[] getRegions (string country){	
			if (CountriesLoader.getRegions().ContainsKey(country)){
				UnityDebug ("getRegions existe Country"+country);
				return CountriesLoader.getRegions()[country];	
			}
			UnityDebug ("getRegions  NO existe Country"+country);
			return null;		
		}
		
		/// <summary>
		/// getAd and clickAd send type or key as given, with no local check.
		/// </summary>
		public IEnumerator getAd (string type, Action<Responses.AdGetResponse> action){
				Requests.AdGetRequest request = new AdGetRequest(type);
				Debug.Log ("API: getAd llamando a accoutnmaneger");
				yield return StartCoroutine(accountManager.doRequest<Responses.AdGetResponse>(action,request,"https://gameservice.example/api/v1/getAdvertise",request.canBeBufered())); 
		}
		
		public IEnumerator clickAd (string key, Action<Responses.AdHitCreateClickResponse> action){
				Requests.AdHitCreateClickRequest request = new AdHitCreateClickRequest(key);
				yield return StartCoroutine(accountManager.doRequest<Responses.AdHitCreateClickResponse>(action,request,"https://gameservice.example/api/v1/createAdvertiseHit",request.canBeBufered())); 
		}
	}
	
}
