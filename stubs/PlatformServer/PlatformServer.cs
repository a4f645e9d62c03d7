// Stands in for the game's online platform server (https://platform.example/api/v1/execute/...): a plain HTTP server
// on 127.0.0.1 answering the operations of clientPlatform.Requests from the form fields that clientPlatform.Scripts
// posts (message = the request as JSON, time), with users, scores, achievements, bots and one ad kept in memory.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using E = clientPlatform.Errors;
using Op = clientPlatform.Requests.SDKRequest;

namespace PlatformStandIn {
	public class PlatformServer : IDisposable {
		public class User { public string key, password, nick, country = "", region = "", device; public DateTime created = DateTime.Now; }
		public class Score { public string key, leaderboard, player; public long value; public DateTime time = DateTime.Now; }
		public class Goal { public string key, name, description = ""; public long position, score; }
		public class Achieved { public string player, goal; public DateTime time = DateTime.Now; }
		public class Bot { public string type, player, match; public long skill; }
		public class Ad { public string key, type, urlAndroid, urlIos = ""; public byte[] image; public int clicks; }

		/// <summary>The address the server listens on; tests map the code's host name to address.</summary>
		public static string host = "127.0.0.1";
		public readonly int port;
		public string address { get { return host + ":" + port; } }
		public string gameKey, gameSecret, currentVersion = "", minimalVersion = "", getterAndroid = "";
		public readonly List<User> users = new List<User>();
		/// <summary>Leaderboard key -> name; the order gives the position.</summary>
		public readonly Dictionary<string, string> leaderboards = new Dictionary<string, string>();
		public readonly List<Score> scores = new List<Score>();
		public readonly List<Goal> goals = new List<Goal>();
		public readonly List<Achieved> achieved = new List<Achieved>();
		public readonly List<Bot> bots = new List<Bot>();
		public Ad ad;
		/// <summary>Operation codes received, in order (batch items too).</summary>
		public readonly List<int> operations = new List<int>();
		readonly HttpListener listener = new HttpListener();

		public PlatformServer(string gameKey, string gameSecret) {
			this.gameKey = gameKey;
			this.gameSecret = gameSecret;
			TcpListener probe = new TcpListener(IPAddress.Parse(host), 0);
			probe.Start();
			port = ((IPEndPoint) probe.LocalEndpoint).Port;
			probe.Stop();
			listener.Prefixes.Add("http://" + address + "/");
			listener.Start();
			new Thread(() => {
				while(listener.IsListening) {
					try { Serve(listener.GetContext()); } catch(Exception) { }
				}
			}) { IsBackground = true }.Start();
		}

		public void Dispose() { listener.Close(); }

		void Serve(HttpListenerContext ctx) {
			string message = HttpUtility.ParseQueryString(new StreamReader(ctx.Request.InputStream).ReadToEnd())["message"];
			object answer;
			lock(this) {
				try {
					answer = message == null ? Fail(E.HEADER_MESSAGE_REQUIRED)
						: ctx.Request.Url.AbsolutePath.EndsWith("/batch") ? new { responses = ((JArray) JObject.Parse(message)["requests"]).Select(r => Execute(JObject.Parse((string) r))).ToList() }
						: Execute(JObject.Parse(message));
				} catch(JsonException) { answer = Fail(E.PARSING_FAILED); }
				catch(Exception) { answer = Fail(E.SERVER_FAILED); }
			}
			byte[] bytes = Encoding.UTF8.GetBytes(JsonConvert.SerializeObject(answer));
			ctx.Response.ContentType = "application/json";
			ctx.Response.Close(bytes, false);
		}

		static object Fail(int code) { return new { errors = new[] { code } }; }
		static bool Empty(JToken t) { return t == null || t.Type == JTokenType.Null || (string) t == ""; }

		object Execute(JObject m) {
			if(Empty(m["gameKey"])) return Fail(E.GAME_KEY_REQUIRED);
			if(Empty(m["gamePass"])) return Fail(E.GAME_SECRET_REQUIRED);
			if((string) m["gameKey"] != gameKey) return Fail(E.GAME_NOT_FOUND);
			if((string) m["gamePass"] != gameSecret) return Fail(E.GAME_LOGIN_FAILED);
			if(Empty(m["operation"])) return Fail(E.OPERATION_CODE_REQUIRED);
			int op = (int) m["operation"];
			operations.Add(op);
			User u = null;
			if(op != Op.LEADERBOARD_GET_NAMES && op != Op.GAME_GET && op != Op.USER_CREATE) {
				// Every other operation is a player's: its user key and password must match.
				if(Empty(m["userKey"])) return Fail(E.USER_KEY_REQUIRED);
				if(Empty(m["userPass"])) return Fail(E.USER_PASSWORD_REQUIRED);
				u = users.Find(x => x.key == (string) m["userKey"]);
				if(u == null) return Fail(E.USER_NOT_FOUND);
				if(u.password != (string) m["userPass"]) return Fail(E.USER_LOGIN_FAILED);
			}
			switch(op) {
			case Op.USER_CREATE:
				if(Empty(m["deviceUUID"])) return Fail(E.USER_DEVICE_UUID_REQUIRED);
				u = new User { key = Guid.NewGuid().ToString(), password = Guid.NewGuid().ToString(), nick = "Guest" + (users.Count + 1), device = (string) m["deviceUUID"] };
				users.Add(u);
				return new { u.key, u.password, u.nick, u.country, u.region };
			case Op.USER_GET:
				return new { u.key, createTime = u.created, u.nick, u.country, u.region };
			case Op.USER_UPDATE:
				string nick = (string) m["nick"];
				if(string.IsNullOrEmpty(nick)) return Fail(E.USER_NICK_REQUIRED);
				if(users.Any(x => x != u && x.nick == nick)) return Fail(E.USER_NICK_REPEATED);
				u.nick = nick;
				u.country = (string) m["country"] ?? "";
				u.region = (string) m["region"] ?? "";
				return new { };
			case Op.LEADERBOARD_GET_NAMES:
				return new { leaderboards = leaderboards.Select((l, i) => new { key = l.Key, name = l.Value, position = i }) };
			case Op.SCORE_CREATE:
				if(Empty(m["leaderboardKey"])) return Fail(E.LEADERBOARD_KEY_REQUIRED);
				if(!leaderboards.ContainsKey((string) m["leaderboardKey"])) return Fail(E.LEADERBOARD_NOT_FOUND);
				if(Empty(m["value"])) return Fail(E.SCORE_VALUE_REQUIRED);
				Score s = new Score { key = Guid.NewGuid().ToString(), leaderboard = (string) m["leaderboardKey"], player = u.key, value = (long) m["value"] };
				scores.Add(s);
				return new { s.key };
			case Op.SCORE_GET_RANKING:
				return Ranking(m, u);
			case Op.ACHIEVEMENT_GET_ALL:
				return new {
					achievements = goals.Select(g => new { goalKey = g.key, goalName = g.name, goalDescription = g.description, goalPosition = g.position, goalScore = g.score,
						achieved = achieved.Any(a => a.player == u.key && a.goal == g.key) }),
					myAchievements = achieved.Count(a => a.player == u.key), total = goals.Count
				};
			case Op.ACHIEVEMENT_CREATE:
				string goal = (string) m["goalKey"];
				if(string.IsNullOrEmpty(goal)) return Fail(E.GOAL_KEY_REQUIRED);
				if(!goals.Any(g => g.key == goal)) return Fail(E.GOAL_NOT_FOUND);
				if(achieved.Any(a => a.player == u.key && a.goal == goal)) return Fail(E.GOAL_ALREADY_ACHIEVED);
				achieved.Add(new Achieved { player = u.key, goal = goal });
				return new { key = goal };
			case Op.GAME_GET:
				return new { key = gameKey, currentVersion, minimalVersion, getterAndroid };
			case Op.BOT_CREATE:
				if(Empty(m["type"])) return Fail(E.BOT_TYPE_REQUIRED);
				if(Empty(m["skill"])) return Fail(E.BOT_SKILL_REQUIRED);
				if(Empty(m["match"])) return Fail(E.BOT_MATCH_REQUIRED);
				bots.Add(new Bot { type = (string) m["type"], skill = (long) m["skill"], match = (string) m["match"], player = u.key });
				return new { };
			case Op.BOT_GET:
				if(Empty(m["type"])) return Fail(E.BOT_TYPE_REQUIRED);
				long skill = (long) m["skill"], gap = (long) m["gapSize"];
				if(gap < 0) return Fail(E.BOT_GAP_SIZE_INVALID);
				// The recorded game of that type whose skill is nearest, within the gap.
				Bot b = bots.Where(x => x.type == (string) m["type"] && ((bool) m["acceptOwn"] || x.player != u.key) && Math.Abs(x.skill - skill) <= gap)
					.OrderBy(x => Math.Abs(x.skill - skill)).FirstOrDefault();
				if(b == null) return Fail(E.BOT_NOT_FOUND);
				return new { userKey = b.player, userNick = users.Find(x => x.key == b.player).nick, b.match, b.skill };
			case Op.AD_GET:
				if(Empty(m["type"])) return Fail(E.ADVERTISE_TYPE_INVALID);
				if(ad == null || ad.type != (string) m["type"]) return Fail(E.ADVERTISE_NOT_FOUND);
				return new { ad.key, gameKey, ad.urlAndroid, ad.urlIos, image = Convert.ToBase64String(ad.image) };
			case Op.AD_HIT_CREATE_CLICK:
				if(Empty(m["adKey"])) return Fail(E.ADVERTISE_KEY_REQUIRED);
				if(ad == null || ad.key != (string) m["adKey"]) return Fail(E.ADVERTISE_NOT_FOUND);
				ad.clicks++;
				return new { };
			}
			return Fail(E.OPERATION_CODE_INVALID);
		}

		// Each player's best score (historical, or of the last 7 days), among all players, the player's country or
		// also region; highest first. A page is the count rows after the start key, or before it when reversed.
		object Ranking(JObject m, User u) {
			string[] type = ((string) m["rankingType"] ?? "").Split('_');
			if(type.Length != 2 || !new[] { "historical", "weekly" }.Contains(type[0]) || !new[] { "global", "national", "local" }.Contains(type[1]))
				return Fail(E.RANKING_TYPE_INVALID);
			if(!leaderboards.ContainsKey((string) m["leaderboardKey"] ?? "")) return Fail(E.LEADERBOARD_NOT_FOUND);
			int count = (int) m["count"];
			if(count <= 0) return Fail(E.RANKING_COUNT_INVALID);
			List<Score> rows = scores.Where(s => s.leaderboard == (string) m["leaderboardKey"] && (type[0] == "historical" || s.time > DateTime.Now.AddDays(-7)))
				.Where(s => {
					User p = users.Find(x => x.key == s.player);
					return type[1] == "global" || p.country == u.country && (type[1] == "national" || p.region == u.region);
				})
				.OrderByDescending(s => s.value).ThenBy(s => s.time).GroupBy(s => s.player).Select(g => g.First()).ToList();
			int from = 0, take = count;
			if(!Empty(m["start"])) {
				int at = rows.FindIndex(s => s.key == (string) m["start"]);
				if(at < 0) return Fail(E.RANKING_START_NOT_FOUND);
				from = (bool) m["reversed"] ? Math.Max(0, at - count) : at + 1;
				if((bool) m["reversed"]) take = at - from;
			}
			int mine = rows.FindIndex(s => s.player == u.key);
			Score best = mine < 0 ? new Score() : rows[mine];
			return new {
				ascendent = true,
				rankingScores = rows.Skip(from).Take(take).Select(s => new { s.key, s.value, createTime = s.time, playerKey = s.player, playerNick = users.Find(x => x.key == s.player).nick }),
				bestPlayerScoreValue = best.value, bestPlayerScoreKey = best.key ?? "", bestPlayerScoreCreateTime = best.time,
				bestPlayerScoreRelativePosition = mine < 0 ? 0 : 100.0 * (rows.Count - mine) / rows.Count
			};
		}
	}
}
