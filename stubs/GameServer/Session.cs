// Stand-in for the game server and the IQ HTTP back end: one websocket client; newline-ended JSON lines (encrypted after the handshake), the handshake, login and the IQ calls over the socket.
using System;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;
using IQ;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using WebSocketSharp;
using WebSocketSharp.Server;

namespace GameServer {
	public partial class Session : WebSocketBehavior {
		private readonly StringBuilder _received = new StringBuilder();
		private int _msgnum;
		private Crypt _crypt;
		private long _sentWealth;

		internal JObject User;
		internal int Location = 1;
		internal GameTable Table;
		internal int Seat = -1;
		internal int UserID => (int)User["id"];

		protected override void OnOpen() {
			lock (World.Sync)
				World.Sessions.Add(this);
		}

		protected override void OnClose(CloseEventArgs e) {
			lock (World.Sync) {
				World.Log("disconnected: " + (User != null ? "user " + UserID : "a client") + " (code " + e.Code + ")");
				if (Table != null)
					Table.Leave(this);
				World.Sessions.Remove(this);
				if (User != null)
					World.FriendStateChanged(UserID);
			}
		}

		/// <summary>Binary frames (the client's) and text frames alike; a line may span frames.</summary>
		protected override void OnMessage(MessageEventArgs e) {
			_received.Append(e.IsBinary ? Encoding.UTF8.GetString(e.RawData) : e.Data);
			int end;
			while ((end = _received.ToString().IndexOf('\n')) >= 0) {
				string line = _received.ToString(0, end);
				_received.Remove(0, end + 1);
				// A client that kept its key from an earlier link sends even its hello encrypted ("<message id>,..."): then the link is encrypted from its start.
				if (_crypt == null && Regex.IsMatch(line, "^[0-9]+,") && World.CryptKey > 0)
					_crypt = new Crypt(World.CryptKey);
				line = (_crypt != null ? _crypt.decrypt(line) : line).Trim();
				if (line.Length > 0)
					lock (World.Sync) {
						try {
							Handle(JObject.Parse(line));
						} catch (Exception ex) {
							World.Log("could not handle '" + line + "': " + ex);
						}
					}
			}
		}

		#region Sending
		internal void Send(string aType, JObject aData) {
			var message = new JObject { { "type", aType }, { "data", aData }, { "msgnum", ++_msgnum } };
			try {
				string line = message.ToString(Formatting.None);
				Send(Encoding.UTF8.GetBytes((_crypt != null ? _crypt.encrypt(line) : line) + "\n"));
			} catch (Exception ex) {
				World.Log("send failed: " + ex.Message);
			}
		}

		internal static JObject Body(string aCommand, object aFields = null) {
			JObject body = aFields == null ? new JObject() : JObject.FromObject(aFields);
			body.AddFirst(new JProperty("cmd", aCommand));
			return body;
		}

		internal void Action(string aCommand, object aFields = null) {
			Send("action", Body(aCommand, aFields));
		}

		private void Error(string aReason) {
			Send("error", Body("error", new { code = 400, reason = aReason }));
		}

		internal void PushIq(string aMethod, JToken aJson) {
			Send("user", Body("iq", new { iqcmd = aMethod, json = aJson }));
		}

		/// <summary>ownchips; a changed wealth also as the own IQ user, whose score the client shows as the wealth.</summary>
		internal void OwnChips() {
			long ingame = Seat >= 0 ? Table.Seats[Seat].Chips : 0, instorage = (long)User["chips"];
			Action("ownchips", new { total = instorage + ingame, ingame, instorage });
			long wealth = World.Wealth(User);
			if (wealth != _sentWealth) {
				_sentWealth = wealth;
				PushIq("user", World.IqUser(User));
			}
		}

		internal void OwnGold() {
			Action("owngold", new { current = (int)User["gold"] });
		}
		#endregion

		private void Handle(JObject aMessage) {
			string type = (string)aMessage["type"];
			JObject data = aMessage["data"] as JObject ?? new JObject();
			string command = (string)data["cmd"];
			// IQ calls come bare ({method, data}) or inside an AServ message.
			if (type == null && aMessage["method"] != null)
				Iq((string)aMessage["method"], aMessage["data"], aMessage["include"]);
			else if (command == "iq" || data["method"] != null)
				Iq((string)(data["iqcmd"] ?? data["method"]), data["json"] ?? data["data"], data["include"]);
			else if (type == "conn" && command == "hello") {
				// The welcome names the key (data.json's settings); all that follows is encrypted with the game's own Crypt.
				Send("conn", Body("welcome", new { connectionid = string.IsNullOrEmpty((string)data["connectionid"]) ? ID : (string)data["connectionid"], cryptkey = World.CryptKey }));
				if (_crypt == null && World.CryptKey > 0)
					_crypt = new Crypt(World.CryptKey);
			}
			else if (type == "conn" && command == "ping")
				Send("conn", Body("pong"));
			else if (type == "conn")
				return;
			else if (command == "setenv")
				Send("user", Body("setenv", new { success = true }));
			else if (command == "joinzone")
				Send("user", Body("joinzone", new { success = (string)data["zone"] == "poker" }));
			else if (command == "login" || (command == "newaccesstoken" && User == null))
				Login((string)(data["accesstoken"] ?? data["newtoken"]));
			else if (User == null)
				Error("Not logged in");
			else if (command == "newaccesstoken")
				User["token"] = data["newtoken"];
			else if (type == "action")
				HandleAction(command, data);
			else
				Error("Unknown command: " + command);
		}

		/// <summary>The login reply, then the IQ pushes, the catalogue, the own data, the lobby, the messages, gifts and buddies; the online buddies are told.</summary>
		private void Login(string aAccessToken) {
			JObject user = World.UserByToken(aAccessToken);
			if (user == null) {
				Send("user", Body("invalidaccesstoken"));
				return;
			}
			User = user;
			Location = (int?)user["location"] ?? 1;
			User["wealthstatus"] = WealthStatus();
			User["wealthstars"] = WealthStars();
			(User["highestwealthstatus"], User["highestwealthstars"]) = Highest(User);
			Send("user", Body("login", new { success = true, weeklyresetin = (int)World.Setting("weeklyresetin"), previousteamscore = 0 }));
			foreach (string method in new[] { "achievements", "countries", "products", "bundles" })
				PushIq(method, IqBackEnd.Reply(User, method, null, this));
			PushIq("user", World.IqUser(User));
			_sentWealth = World.Wealth(User);
			PushIq("user", new JArray(World.Users.Where(u => u != User).Select(u => World.IqUser(u, User))));
			PushIq("scores", IqBackEnd.Reply(User, "scores", null, this));
			PushIq("config", World.Data["config"]);
			foreach (string catalogue in new[] { "playerlocations", "levels", "fortuneitems", "golditems", "vanityitems", "fortunesets", "wealthstatuses" })
				Action(catalogue, new { list = World.Data[catalogue] });
			OwnChips();
			OwnGold();
			Action("ownfortuneitems", new { list = User["fortuneitems"] });
			Action("ownvanityitems", new { list = User["vanityitems"] });
			FreeProducts();
			DailyChallenges(true);
			Action("statuschange", new { newstatus = "lobby" });
			PushIq("messages", IqBackEnd.Reply(User, "messages", null, this));
			PushIq("giftlist", IqBackEnd.Reply(User, "giftlist", null, this));
			Buddies();
			World.FriendStateChanged(UserID);
		}

		/// <summary>An IQ call over the socket: the reply as a "user"/"iq" push, a failure as "iqerror".</summary>
		private void Iq(string aMethod, JToken aData, JToken aInclude) {
			try {
				// A long-lived token is asked for with the Facebook token, also before the login.
				bool byToken = aMethod == "longlivedaccesstoken";
				JObject user = byToken ? World.UserByToken((string)aData?["access_token"]) : User;
				if (user == null)
					throw new IqError(401, byToken ? "Invalid access token" : "Not logged in");
				JToken reply = IqBackEnd.Reply(user, aMethod, aData, this);
				IqBackEnd.AddIncludes(user, reply, aInclude, this);
				PushIq(aMethod, reply);
			} catch (Exception ex) {
				Send("user", Body("iqerror", new { layerreply = new { method = aMethod, error = ex is IqError error ? error.Code : 400, message = ex.Message } }));
			}
		}
	}
}
