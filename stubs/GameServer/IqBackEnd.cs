// Stand-in for the game server and the IQ HTTP back end: the IQ methods (over the socket and over HTTP) and the HTTP listener.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading.Tasks;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameServer {
	internal class IqError : Exception {
		public readonly int Code;

		public IqError(int aCode, string aMessage) : base(aMessage) => Code = aCode;
	}

	internal static class IqBackEnd {
		/// <summary>The reply data of an IQ method; aSession (null over HTTP) also gets the action pushes a change causes.</summary>
		public static JToken Reply(JObject aUser, string aMethod, JToken aData, Session aSession) {
			JObject data = aData as JObject ?? new JObject();
			int userID = (int)aUser["id"];
			Func<string, List<int>> ids = key => data[key] is JArray list ? list.Values<int>().ToList() : new List<int>();
			Func<IEnumerable<JObject>, JArray> users = list => new JArray(list.Where(u => u != null).Select(u => World.IqUser(u, aUser)));
			var ok = new JObject { { "ok", true } };
			switch (aMethod) {
				case "auth":
					return JObject.FromObject(new { salt = "salt-" + userID, weekly_reset_in = World.Setting("weeklyresetin"), round_id = 1, previous_teamscore = 0, created = false });
				case "time":
					return new JObject { { "unix_time", Session.Now() } };
				case "achievements":
				case "products":
				case "config":
					return World.Data[aMethod];
				case "bundles":
					return new JArray(World.Data["bundles"].Select(b => JObject.FromObject(new {
						id = b["id"], label = b["id"], title = b["title"], description = b["title"], price = b["price"], currency = "USD", provider = "store",
						products = ((JObject)b["products"]).Properties().Select(p => new { product = p.Name, amount = p.Value })
					})));
				case "countries":
					return JObject.FromObject(new {
						previous = false,
						list = World.Users.GroupBy(u => (string)u["country"]).Select(g => new {
							country = g.Key, name = (string)World.Data["countries"].FirstOrDefault(c => (string)c["country"] == g.Key)?["name"], score = g.Sum(World.Wealth), n = g.Count()
						})
					});
				case "user":
					return ids("id").Count == 0 ? World.IqUser(aUser) : users(ids("id").Select(World.User));
				case "buddylistfull":
					return users(World.Ids(aUser, "friends").Select(World.User));
				case "scores":
					string type = string.IsNullOrEmpty((string)data["type"]) ? "all" : ((string)data["type"]).ToLowerInvariant();
					int limit = (int?)data["limit"] > 0 ? (int)data["limit"] : 50;
					// Each list twice: its top, and the part around the own rank (related_to_rank).
					return new JArray(new[] { "friends", "city", "country", "world" }.Where(t => type == "all" || type == t).SelectMany(t => {
						List<JObject> ranked = World.Users.Where(u => t == "world" || (t == "friends" ? u == aUser || World.IsFriend(aUser, (int)u["id"]) : (string)u[t] == (string)aUser[t]))
							.OrderByDescending(World.Wealth).ToList();
						return new[] { 0, Math.Max(0, ranked.IndexOf(aUser) - limit / 2) }.Select((skip, related) => JObject.FromObject(new {
							type = t, previous = (bool?)data["previous"] ?? false, related_to_rank = related == 1, list = users(ranked.Skip(skip).Take(limit))
						}));
					}));
				case "messages":
					// The unread ones; a message naming a user (the inviting one, else its user_id) carries that user as its player.
					return JObject.FromObject(new { ok = true, messages = aUser["messages"].Where(m => m["read"] == null).Select(m => {
						var message = (JObject)m.DeepClone();
						JObject named = World.User((int?)m["variables"]?["inviting_user"] ?? (int?)m["variables"]?["user_id"] ?? 0);
						if (named != null)
							message["player"] = World.IqUser(named, aUser);
						return message;
					}) });
				case "buddyrequests":
					return new JObject { { "request_senders", users(World.Ids(aUser, "requests").Select(World.User)) }, { "request_receivers", users(World.Users.Where(u => World.Ids(u, "requests").Contains(userID))) } };
				case "buddyrequest":
				case "buddyrequestcancel":
				case "buddyrequestaccept":
				case "buddyrequestreject":
				case "buddyremove":
					// Requests and their cancels name the receiver, accepts and rejects the author.
					string field = aMethod == "buddyremove" ? "user_id" : aMethod.EndsWith("accept") || aMethod.EndsWith("reject") ? "author_id" : "receiver_id";
					Buddy(aUser, aMethod, (int?)data[field] ?? throw new IqError(400, "Missing " + field));
					return ok;
				case "giftlist":
					return new JObject { { "gifts", new JArray(aUser["gifts"].Select(g => JObject.FromObject(new {
						id = g["id"], type = "gift", created = g["created"], from = World.IqUser(World.User((int)g["from"]), aUser),
						bundle = Reply(aUser, "bundles", null, null).First(b => (string)b["id"] == (string)g["bundle"])
					}))) } };
				case "giftrecipients":
					// The buddies who may get a gift now: those not sent one yet.
					return new JObject { { "gift_recipients", new JArray(World.Ids(aUser, "friends").Except(World.Ids(aUser, "giftssent"))) } };
				case "sendgift":
					World.SetIds(aUser, "giftssent", World.Ids(aUser, "giftssent").Concat(ids("user_ids")));
					foreach (JObject receiver in ids("user_ids").Select(World.User).Where(u => u != null && u["gifts"] != null))
						((JArray)receiver["gifts"]).Add(new JObject { { "id", World.NewTableID() }, { "from", userID }, { "bundle", data["bundle_id"] }, { "created", Session.Now() } });
					return JObject.FromObject(new { ok = true, bundle_id = data["bundle_id"], type = data["type"], user_ids = ids("user_ids") });
				case "acceptgift":
					List<JToken> accepted = aUser["gifts"].Where(g => ids("gift_ids").Contains((int)g["id"])).ToList();
					foreach (JToken gift in accepted) {
						Credit(aUser, (string)gift["bundle"]);
						gift.Remove();
					}
					if (accepted.Count > 0)
						Session.Advance(aUser, (key, param) => key == "claim_gift", accepted.Count);
					aSession?.OwnChips();
					return JObject.FromObject(new { ok = true, gift_ids = accepted.Select(g => g["id"]), failed_gift_ids = ids("gift_ids").Except(accepted.Select(g => (int)g["id"])) });
				case "purchase":
					// Credits the bundle only for a payment the store answered as paid.
					if (!Billing.Store.IsPaid((string)data["payment_id"]) || !Credit(aUser, (string)data["bundle_id"]))
						throw new IqError(402, "Payment not found");
					aSession?.OwnChips();
					aSession?.OwnGold();
					return ok;
				case "data":
					JObject store = (JObject)(aUser["data"] ?? (aUser["data"] = new JObject()));
					if (data["value"] != null)
						store[(string)data["key"]] = data["value"];
					return JObject.FromObject(new { ok = true, key = data["key"], value = store[(string)data["key"]] });
				case "multidata":
					return JObject.FromObject(new { ok = true, list = (aData as JArray ?? new JArray()).Select(k => Reply(aUser, "data", k, aSession)).Select(r => new { key = r["key"], value = r["value"] }) });
				case "queue":
					return JObject.FromObject(new { list = data["list"].Select(i => new { method = i["method"], data = Reply(aUser, (string)i["method"], i["data"], aSession) }) });
				case "awardachievement":
					if (!aUser["achievements"].Any(a => (int)a["id"] == (int)data["id"]))
						((JArray)aUser["achievements"]).Add(new JObject { { "id", data["id"] }, { "ts", Session.Now() } });
					return ok;
				case "awardlevel":
					aUser["level"] = Math.Max((int)aUser["level"], (int?)data["id"] ?? 0);
					return ok;
				case "consume":
				case "log":
					return ok;
				case "longlivedaccesstoken":
					return JObject.FromObject(new { access_token = aUser["token"], expires_in = 60 * 24 * 3600 });
				case "apprequest":
				case "feed":
					// An app request goes to every recipient, a feed post to one.
					List<JObject> to = (data["to"] is JArray ? ids("to") : new List<int> { (int?)data["to"] ?? 0 }).Select(World.User).Where(u => u != null).ToList();
					string text = Text(aUser, (string)data["context"] ?? string.Empty);
					return JObject.FromObject(new {
						title = "Poker", name = text, caption = "Poker", message = text, referrer = data["context"], data = data["context"],
						method = aMethod == "feed" ? "feed" : "apprequests", id = data["context"], link = "https://127.0.0.1/", picture = "https://127.0.0.1/feed.png", description = text, to = to.Count == 0 ? null : aMethod == "feed" ? to[0]["foreign_id"] : new JArray(to.Select(u => ulong.Parse((string)u["foreign_id"])))
					});
				default:
					throw new IqError(404, "Unknown method: " + aMethod);
			}
		}

		/// <summary>The text of a feed post or app request for its context: an invite, a gift, a wealth status reached (NEWSTATUS_) or mastered (MASTERSTATUS_) named by its letters, the city's wealthiest, an achievement; else the context's words.</summary>
		private static string Text(JObject aUser, string aContext) {
			Func<string, string> letters = aText => new string(aText.ToUpperInvariant().Where(char.IsLetter).ToArray());
			string name = (string)aUser["first_name"], rest = aContext.Substring(aContext.IndexOf('_') + 1);
			JToken status = World.Data["wealthstatuses"].FirstOrDefault(w => letters((string)w["name"]) == rest);
			JToken achievement = World.Data["achievements"].FirstOrDefault(a => letters((string)a["label"]) == letters(rest));
			if (aContext.StartsWith("INVITE"))
				return name + " invites you to play.";
			if (aContext == "SENDGIFT")
				return name + " sent you a gift.";
			if (status != null && aContext.StartsWith("NEWSTATUS_"))
				return name + " reached the wealth status " + status["name"] + "!";
			if (status != null && aContext.StartsWith("MASTERSTATUS_"))
				return name + " mastered the wealth status " + status["name"] + "!";
			if (aContext == "WEALTHIEST_IN_CITY")
				return name + " is the wealthiest player in " + aUser["city"] + "!";
			if (achievement != null && aContext.StartsWith("ACHIEVEMENT_"))
				return name + " earned the achievement " + achievement["label"] + "!";
			return name + ": " + aContext.Replace('_', ' ').ToLowerInvariant();
		}

		/// <summary>Answers the calls included with a request inside its reply, under each call's method name.</summary>
		public static void AddIncludes(JObject aUser, JToken aReply, JToken aInclude, Session aSession) {
			if (aReply is JObject reply && aInclude is JArray includes)
				foreach (JToken include in includes)
					reply[(string)include["method"]] = Reply(aUser, (string)include["method"], include["data"], aSession);
		}

		/// <summary>Friends and buddy requests, changed by the action commands and the IQ methods alike; a bot accepts at once.</summary>
		public static void Buddy(JObject aUser, string aCommand, int aOtherID) {
			JObject other = World.User(aOtherID) ?? throw new IqError(404, "Unknown user " + aOtherID);
			int userID = (int)aUser["id"];
			bool ask = aCommand == "buddyrequest" || aCommand == "dobuddyrequest";
			bool befriend = (ask && other["bot"] != null) || (aCommand == "buddyrequestaccept" && World.Ids(aUser, "requests").Contains(aOtherID));
			if (ask && !befriend)
				World.SetIds(other, "requests", World.Ids(other, "requests").Append(userID));
			if (aCommand.Contains("cancel") || befriend)
				World.SetIds(other, "requests", World.Ids(other, "requests").Where(id => id != userID));
			if (aCommand.Contains("reject") || befriend)
				World.SetIds(aUser, "requests", World.Ids(aUser, "requests").Where(id => id != aOtherID));
			if (aCommand.Contains("remove") || befriend) {
				World.SetIds(aUser, "friends", World.Ids(aUser, "friends").Where(id => id != aOtherID).Concat(befriend ? new[] { aOtherID } : new int[0]));
				World.SetIds(other, "friends", World.Ids(other, "friends").Where(id => id != userID).Concat(befriend ? new[] { userID } : new int[0]));
			}
			World.SessionOf(userID)?.Buddies();
			World.SessionOf(aOtherID)?.Buddies();
		}

		/// <summary>Adds a bundle's chips_N and gold_N products to the user; false for an unknown bundle.</summary>
		private static bool Credit(JObject aUser, string aBundleID) {
			JToken bundle = World.Data["bundles"].FirstOrDefault(b => (string)b["id"] == aBundleID);
			foreach (JProperty product in bundle == null ? new JProperty[0] : ((JObject)bundle["products"]).Properties()) {
				string[] parts = product.Name.Split('_');
				if (parts[0] == "chips" || parts[0] == "gold")
					World.Add(aUser, parts[0], long.Parse(parts[1]) * (int)product.Value);
			}
			return bundle != null;
		}
	}

	/// <summary>The IQ back end over HTTP: POST of the IQ wrapper body -> {"method":..,"data":..}; GET /crossdomain.xml.</summary>
	internal class HttpBackEnd {
		private readonly HttpListener _listener = new HttpListener();

		public HttpBackEnd(int aPort) {
			_listener.Prefixes.Add("http://127.0.0.1:" + aPort + "/");
			_listener.Start();
			Task.Run(Serve);
		}

		public void Stop() => _listener.Close();

		private async Task Serve() {
			while (_listener.IsListening) {
				HttpListenerContext context;
				try {
					context = await _listener.GetContextAsync();
				} catch (Exception) {
					return;
				}
				try {
					Answer(context);
				} catch (Exception ex) {
					World.Log("http: " + ex.Message);
					context.Response.Abort();
				}
			}
		}

		private void Answer(HttpListenerContext aContext) {
			HttpListenerResponse response = aContext.Response;
			response.AddHeader("Access-Control-Allow-Origin", "*");
			string body = "Not found";
			if (aContext.Request.Url.AbsolutePath.EndsWith("crossdomain.xml")) {
				response.ContentType = "text/xml";
				body = "<?xml version=\"1.0\"?>\n<cross-domain-policy><allow-access-from domain=\"*\"/></cross-domain-policy>\n";
			} else if (aContext.Request.HttpMethod == "POST") {
				response.ContentType = "application/json";
				string text = new StreamReader(aContext.Request.InputStream, Encoding.UTF8).ReadToEnd();
				// A form post carries the JSON as a field's value.
				if (!text.TrimStart().StartsWith("{"))
					text = WebUtility.UrlDecode(text.Substring(text.IndexOf('=') + 1));
				body = Call(text).ToString(Formatting.None);
			} else
				response.StatusCode = 404;
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		/// <summary>The wrapper's access token names the user; auth's reply also carries the data a login gets.</summary>
		private static JObject Call(string aRequest) {
			string method = null;
			lock (World.Sync) {
				try {
					JObject request = JObject.Parse(aRequest);
					method = (string)request["method"];
					JObject user = World.UserByToken((string)request["access_token"]) ?? (method == "time" ? World.Users[0] : null);
					if (user == null)
						throw new IqError(401, "Invalid access token");
					JToken reply = IqBackEnd.Reply(user, method, request["data"], null);
					if (method == "auth") {
						foreach (string include in new[] { "achievements", "countries", "products", "bundles", "config" })
							reply[include] = IqBackEnd.Reply(user, include, null, null);
						reply["user"] = World.IqUser(user);
					}
					IqBackEnd.AddIncludes(user, reply, request["include"], null);
					return new JObject { { "method", method }, { "data", reply } };
				} catch (Exception ex) {
					return new JObject { { "error", ex is IqError error ? error.Code : 400 }, { "method", method }, { "message", ex.Message } };
				}
			}
		}
	}
}
