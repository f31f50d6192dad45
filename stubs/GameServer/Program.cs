// Stand-in for the game server and the IQ HTTP back end: the start (websocket on 127.0.0.1:port, HTTP on port+1) and the state loaded from data.json.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Newtonsoft.Json.Linq;
using WebSocketSharp.Server;

namespace GameServer {
	/// <summary>Starts and stops the stand-in in this process.</summary>
	public static class GameServerHost {
		private static WebSocketServer _socketServer;
		private static HttpBackEnd _httpBackEnd;
		private static Timer _pingTimer;

		public static int Port { get; private set; }
		public static int HttpPort { get; private set; }
		/// <summary>Milliseconds between the steps of a round; data.json's settings.stepms until set.</summary>
		public static int StepMs { get { return World.StepMs; } set { World.StepMs = value; } }
		/// <summary>The key the handshake names, data.json's settings.cryptkey until set; 0 leaves the link plain.</summary>
		public static int CryptKey { get { return World.CryptKey; } set { World.CryptKey = value; } }

		/// <summary>aHttpPort 0 means aPort + 1; aDataPath null means data.json beside the program.</summary>
		public static void Start(int aPort = 4278, int aHttpPort = 0, string aDataPath = null) {
			Stop();
			World.Load(aDataPath ?? Path.Combine(AppContext.BaseDirectory, "data.json"));
			Port = aPort;
			HttpPort = aHttpPort > 0 ? aHttpPort : aPort + 1;
			_socketServer = new WebSocketServer(IPAddress.Loopback, Port);
			_socketServer.AddWebSocketService<Session>("/");
			// A link the client dropped (it quit) comes as a WebSocketException: the session's close logs it as a disconnect.
			_socketServer.Log.Output = (aData, aFile) => {
				if (!aData.Message.StartsWith(typeof(WebSocketSharp.WebSocketException).FullName))
					World.Log(aData.Level + ": " + aData.Message.Split('\n')[0]);
			};
			_socketServer.Start();
			_httpBackEnd = new HttpBackEnd(HttpPort);
			int pingMs = (int)World.Setting("pingseconds") * 1000;
			_pingTimer = new Timer(state => World.Ping(), null, pingMs, pingMs);
			World.Log("listening on ws://127.0.0.1:" + Port + " and http://127.0.0.1:" + HttpPort);
		}

		public static void Stop() {
			if (_socketServer != null)
				_socketServer.Stop();
			if (_httpBackEnd != null)
				_httpBackEnd.Stop();
			if (_pingTimer != null)
				_pingTimer.Dispose();
			_pingTimer = null;
			_socketServer = null;
			_httpBackEnd = null;
			World.Reset();
		}
	}

	public static class Program {
		/// <summary>Arguments: [port (4278)] [http port (port+1)]; runs until Ctrl+C or SIGTERM.</summary>
		public static void Main(string[] aArgs) {
			var stopped = new ManualResetEventSlim();
			Console.CancelKeyPress += (sender, e) => { e.Cancel = true; stopped.Set(); };
			AppDomain.CurrentDomain.ProcessExit += (sender, e) => stopped.Set();
			GameServerHost.Start(aArgs.Length > 0 ? int.Parse(aArgs[0]) : 4278, aArgs.Length > 1 ? int.Parse(aArgs[1]) : 0);
			// The operator's lines come on a redirected input (a pipe or a fifo); a terminal is left to the program started beside.
			if (Console.IsInputRedirected)
				new Thread(() => {
					string line;
					while ((line = Console.ReadLine()) != null)
						World.Operator(line);
				}) { IsBackground = true, Name = "operator" }.Start();
			stopped.Wait();
			GameServerHost.Stop();
		}
	}

	/// <summary>All state; every change happens under Sync.</summary>
	internal static class World {
		public static readonly object Sync = new object();
		public static JObject Data, Original;
		public static List<JObject> Users = new List<JObject>();
		public static List<GameTable> Tables = new List<GameTable>();
		public static List<Session> Sessions = new List<Session>();
		public static int StepMs = 300, CryptKey;
		// The developer's fast bots shorten a round's steps until a reset.
		public static bool FastBots;
		public static int Step => FastBots ? 50 : StepMs;
		private static int _nextTableID = 1000;
		// Server-side keys, some named like the includes the client looks for in an IQ reply.
		private static readonly string[] _private = { "token", "gifts", "messages", "dailychallenges", "data", "requests", "claims", "friends", "iqfriends", "stats", "giftssent", "rewardedsets" };

		public static void Load(string aPath) {
			lock (Sync) {
				Data = JObject.Parse(File.ReadAllText(aPath));
				Original = (JObject)Data.DeepClone();
				Users = Data["users"].Children<JObject>().ToList();
				// The own user is the Facebook stand-in's test user, known by its token.
				Users.First(u => (string)u["foreign_id"] == Facebook.Unity.FB.TestUserId)["token"] = Facebook.Unity.FB.TestUserToken;
				Tables = Data["tables"].Children<JObject>().Select(t => new GameTable(t)).ToList();
				StepMs = (int)Setting("stepms");
				FastBots = false;
				CryptKey = (int)Setting("cryptkey");
			}
		}

		public static void Reset() {
			lock (Sync) {
				Tables.ForEach(t => t.Closed = true);
				Tables.Clear();
				Sessions.Clear();
				Monitor.PulseAll(Sync);
			}
		}

		/// <summary>An operator's line (restartwarning, disconnect 14, ...) sent to every logged-in session.</summary>
		public static void Operator(string aLine) {
			string[] words = aLine.Trim().Split(' ', StringSplitOptions.RemoveEmptyEntries);
			if (words.Length == 0)
				return;
			lock (Sync) {
				List<Session> sessions = Sessions.Where(s => s.User != null).ToList();
				Log("operator: " + aLine.Trim() + " to " + sessions.Count + " session(s)");
				foreach (Session s in sessions)
					if (!s.Push(words, "operator")) {
						Log("unknown operator line: " + aLine.Trim());
						break;
					}
			}
		}

		/// <summary>The keep-alive: each logged-in client gets a ping and answers pong.</summary>
		public static void Ping() {
			lock (Sync)
				foreach (Session s in Sessions.Where(s => s.User != null))
					s.Send("conn", Session.Body("ping"));
		}

		public static void Log(string aText) => Console.WriteLine("[GameServer] " + aText);

		public static JToken Setting(string aKey) => Data["settings"][aKey];

		public static JObject User(int aID) => Users.FirstOrDefault(u => (int)u["id"] == aID);

		public static JObject UserByToken(string aToken) => string.IsNullOrEmpty(aToken) ? null : Users.FirstOrDefault(u => (string)u["token"] == aToken);

		public static JObject Level(int aID) => Item("levels", aID) ?? (JObject)Data["levels"][0];

		public static JObject Item(string aCatalogue, JToken aID) => Data[aCatalogue].Children<JObject>().FirstOrDefault(i => i["id"].ToString() == aID.ToString());

		public static int NewTableID() => ++_nextTableID;

		public static void Add(JObject aUser, string aKey, long aAmount) => aUser[aKey] = (long)aUser[aKey] + aAmount;

		/// <summary>The user as the IQ back end describes it, with the friend flags as aViewer sees them.</summary>
		public static JObject IqUser(JObject aUser, JObject aViewer = null) {
			var iqUser = (JObject)aUser.DeepClone();
			foreach (string key in _private)
				iqUser.Remove(key);
			// Buddies are game friends; IQ friends are the Facebook friends among them.
			iqUser["game_friend"] = aViewer != null && IsFriend(aViewer, (int)aUser["id"]);
			iqUser["iq_friend"] = (bool)iqUser["game_friend"] && Ids(aViewer, "iqfriends").Contains((int)aUser["id"]);
			// The score is the wealth; the ranks by it in the world, the user's country and city.
			long wealth = Wealth(aUser);
			iqUser["score"] = wealth;
			foreach (string area in new[] { "world", "country", "city" })
				iqUser[area + "_rank"] = 1 + Users.Count(u => (area == "world" || (string)u[area] == (string)aUser[area]) && Wealth(u) > wealth);
			return iqUser;
		}

		/// <summary>A user's one wealth, its IQ score on the client too: the chips in storage and in its seats; a bot, without stored chips, has its score.</summary>
		public static long Wealth(JObject aUser) => aUser["chips"] == null ? (long)aUser["score"]
			: (long)aUser["chips"] + Tables.SelectMany(t => t.Seats).Where(s => s != null && s.User == aUser).Sum(s => s.Chips);

		public static List<int> Ids(JObject aUser, string aKey) => aUser[aKey] == null ? new List<int>() : aUser[aKey].Values<int>().ToList();

		public static void SetIds(JObject aUser, string aKey, IEnumerable<int> aIds) => aUser[aKey] = new JArray(aIds.Distinct());

		public static bool IsFriend(JObject aUser, int aOtherID) => Ids(aUser, "friends").Contains(aOtherID);

		public static Session SessionOf(int aUserID) => Sessions.FirstOrDefault(s => s.User != null && s.UserID == aUserID);

		public static GameTable TableOf(int aUserID) => Tables.FirstOrDefault(t => t.Holds(aUserID));

		/// <summary>Tells the online buddies of aUserID its changed state (online, location, table).</summary>
		public static void FriendStateChanged(int aUserID) {
			foreach (Session s in Sessions.Where(s => s.User != null && IsFriend(s.User, aUserID)).ToList())
				s.FriendStates();
		}

		/// <summary>Tells every session in the lobby at aLocation.</summary>
		public static void LobbyBroadcast(int aLocation, string aCommand, Func<Session, JObject> aBody) {
			foreach (Session s in Sessions.Where(s => s.User != null && s.Table == null && s.Location == aLocation).ToList())
				s.Action(aCommand, aBody(s));
		}
	}
}
