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

		public IqError(int aCode, string aMessage) : base(aMessage) {
			Code = aCode;
		}
	}

	/// <summary>Friend lists and buddy requests, changed by the action commands and the IQ buddy methods alike.</summary>
	internal static class Buddies {
		public static void Change(JObject aUser, string aCommand, int aOtherID) {
			JObject other = World.User(aOtherID);
			if (other == null)
				throw new IqError(404, "Unknown user " + aOtherID);
			int userID = (int)aUser["id"];
			switch (aCommand) {
				case "dobuddyrequest":
				case "buddyrequest":
					// A bot answers at once.
					if (other["bot"] != null)
						Befriend(aUser, other);
					else
						World.SetIds(other, "requests", World.Ids(other, "requests").Append(userID));
					break;
				case "cancelbuddyrequest":
				case "buddyrequestcancel":
					World.SetIds(other, "requests", World.Ids(other, "requests").Where(id => id != userID));
					break;
				case "buddyrequestaccept":
					if (World.Ids(aUser, "requests").Contains(aOtherID))
						Befriend(aUser, other);
					break;
				case "buddyrequestreject":
					World.SetIds(aUser, "requests", World.Ids(aUser, "requests").Where(id => id != aOtherID));
					break;
				default:
					World.SetIds(aUser, "friends", World.Ids(aUser, "friends").Where(id => id != aOtherID));
					World.SetIds(other, "friends", World.Ids(other, "friends").Where(id => id != userID));
					break;
			}
		}

		private static void Befriend(JObject aUser, JObject aOther) {
			World.SetIds(aUser, "requests", World.Ids(aUser, "requests").Where(id => id != (int)aOther["id"]));
			World.SetIds(aOther, "requests", World.Ids(aOther, "requests").Where(id => id != (int)aUser["id"]));
			World.SetIds(aUser, "friends", World.Ids(aUser, "friends").Append((int)aOther["id"]));
			World.SetIds(aOther, "friends", World.Ids(aOther, "friends").Append((int)aUser["id"]));
		}
	}

	internal static class IqBackEnd {
		/// <summary>The reply data of one IQ method; aSession (null over HTTP) also gets the action pushes a change causes.</summary>
		public static JToken Reply(JObject aUser, string aMethod, JToken aData, Session aSession) {
			JObject data = aData as JObject ?? new JObject();
			int userID = (int)aUser["id"];
			List<JObject> others = World.Users.Where(u => u["bot"] == null || World.IsFriend(aUser, (int)u["id"])).ToList();
			switch (aMethod) {
				case "auth":
					return JObject.FromObject(new { salt = "salt-" + userID, weekly_reset_in = (int)World.Setting("weeklyresetin"), round_id = 1, previous_teamscore = 0, created = false });
				case "time":
					return new JObject { { "unix_time", Session.Now() } };
				case "achievements":
				case "products":
				case "rewards":
					return World.Data[aMethod];
				case "config":
					return World.Data["config"];
				case "bundles":
					return new JArray(World.Data["bundles"].Children<JObject>().Select(b => JObject.FromObject(new {
						id = (string)b["id"], label = (string)b["id"], title = (string)b["title"], description = (string)b["title"], price = (float)b["price"], currency = "USD",
						provider = "store", products = ((JObject)b["products"]).Properties().Select(p => new { product = p.Name, amount = (int)p.Value })
					})));
				case "countries":
					return JObject.FromObject(new {
						previous = false,
						list = World.Data["countries"].Children<JObject>().Select(c => new {
							country = (string)c["country"], name = (string)c["name"],
							score = World.Users.Where(u => (string)u["country"] == (string)c["country"]).Sum(u => (int)u["score"]),
							n = World.Users.Count(u => (string)u["country"] == (string)c["country"])
						})
					});
				case "cities":
					return JObject.FromObject(new { previous = false, list = World.Users.GroupBy(u => (string)u["city"]).Select(g => new { name = g.Key, score = g.Sum(u => (int)u["score"]) }) });
				case "user":
					List<int> ids = data["id"] == null ? new List<int>() : data["id"].Values<int>().ToList();
					if (ids.Count == 0)
						return World.IqUser(aUser);
					return new JArray(ids.Select(World.User).Where(u => u != null).Select(u => World.IqUser(u, aUser)));
				case "friends":
				case "buddylistfull":
					return new JArray(World.Ids(aUser, "friends").Select(World.User).Where(u => u != null).Select(u => World.IqUser(u, aUser)));
				case "scores":
				case "scoresunauthenticated":
					string type = ((string)data["type"] ?? "all").ToLowerInvariant();
					int limit = (int?)data["limit"] > 0 ? (int)data["limit"] : 50;
					return new JArray(new[] { "friends", "city", "country", "world" }.Where(t => type == "all" || type == t).Select(t => JObject.FromObject(new {
						type = t, previous = (bool?)data["previous"] ?? false, related_to_rank = false,
						list = others.Where(u => t == "world" || (t == "friends" ? u == aUser || World.IsFriend(aUser, (int)u["id"]) : (string)u[t] == (string)aUser[t]))
							.OrderByDescending(u => (int)u["score"]).Take(limit).Select(u => World.IqUser(u, aUser))
					})));
				case "stats":
					return JObject.FromObject(new {
						country_score = World.Users.Where(u => (string)u["country"] == (string)aUser["country"]).Sum(u => (int)u["score"]),
						peer_average_score = (int)World.Users.Average(u => (int)u["score"]),
						previous = false,
						genders = World.Users.GroupBy(u => (string)u["gender"]).Select(g => new {
							gender = g.Key, score = g.Sum(u => (int)u["score"]), n = g.Count(),
							leader = new[] { World.IqUser(g.OrderByDescending(u => (int)u["score"]).First(), aUser) }
						})
					});
				case "messages":
					return JObject.FromObject(new { ok = true, messages = aUser["messages"] });
				case "buddyrequests":
					return JObject.FromObject(new {
						request_senders = World.Ids(aUser, "requests").Select(World.User).Where(u => u != null).Select(u => World.IqUser(u, aUser)),
						request_receivers = World.Users.Where(u => World.Ids(u, "requests").Contains(userID)).Select(u => World.IqUser(u, aUser))
					});
				case "buddyrequest":
				case "buddyrequestcancel":
					Buddies.Change(aUser, aMethod, (int)data["receiver_id"]);
					return new JObject { { "ok", true } };
				case "buddyrequestaccept":
				case "buddyrequestreject":
					Buddies.Change(aUser, aMethod, (int)data["author_id"]);
					return new JObject { { "ok", true } };
				case "buddyremove":
					Buddies.Change(aUser, aMethod, (int)data["user_id"]);
					return new JObject { { "ok", true } };
				case "giftlist":
					return JObject.FromObject(new {
						gifts = aUser["gifts"].Children<JObject>().Select(g => new {
							id = (int)g["id"], type = "gift", created = (int)g["created"], from = World.IqUser(World.User((int)g["from"]), aUser),
							bundle = ((JArray)Reply(aUser, "bundles", null, null)).First(b => (string)b["id"] == (string)g["bundle"])
						})
					});
				case "giftrecipients":
					return JObject.FromObject(new { gift_recipients = World.Ids(aUser, "giftssent") });
				case "sendgift":
					List<int> to = data["user_ids"] == null ? new List<int>() : data["user_ids"].Values<int>().ToList();
					World.SetIds(aUser, "giftssent", World.Ids(aUser, "giftssent").Concat(to));
					foreach (JObject receiver in to.Select(World.User).Where(u => u != null))
						((JArray)(receiver["gifts"] ?? (receiver["gifts"] = new JArray()))).Add(new JObject { { "id", Session.Now() % 100000 + receiver["gifts"].Count() }, { "from", userID }, { "bundle", data["bundle_id"] }, { "created", Session.Now() } });
					return JObject.FromObject(new { ok = true, bundle_id = (string)data["bundle_id"], type = (string)data["type"], user_ids = to });
				case "acceptgift":
					List<int> giftIDs = data["gift_ids"] == null ? new List<int>() : data["gift_ids"].Values<int>().ToList();
					List<JObject> accepted = aUser["gifts"].Children<JObject>().Where(g => giftIDs.Contains((int)g["id"])).ToList();
					foreach (JObject gift in accepted) {
						Credit(aUser, (string)gift["bundle"]);
						gift.Remove();
					}
					if (aSession != null)
						aSession.OwnChips();
					return JObject.FromObject(new { ok = true, gift_ids = accepted.Select(g => (int)g["id"]), failed_gift_ids = giftIDs.Except(accepted.Select(g => (int)g["id"])) });
				case "purchase":
					// Only a paid purchase reaches here; it credits the bundle.
					JObject bundle = World.Data["bundles"].Children<JObject>().FirstOrDefault(b => (string)b["id"] == (string)data["bundle_id"]);
					if (bundle == null || string.IsNullOrEmpty((string)data["payment_id"]))
						throw new IqError(402, "Payment not found");
					Credit(aUser, (string)bundle["id"]);
					if (aSession != null) {
						aSession.OwnChips();
						aSession.OwnGold();
					}
					return new JObject { { "ok", true } };
				case "data":
					JObject store = aUser["data"] as JObject ?? (JObject)(aUser["data"] = new JObject());
					if (data["value"] != null)
						store[(string)data["key"]] = data["value"];
					return JObject.FromObject(new { ok = true, key = (string)data["key"], value = (string)store[(string)data["key"]] });
				case "multidata":
					return JObject.FromObject(new { ok = true, list = (aData as JArray ?? new JArray()).Select(k => Reply(aUser, "data", k, aSession)).Select(r => new { key = r["key"], value = r["value"] }) });
				case "queue":
					return JObject.FromObject(new { list = data["list"].Children<JObject>().Select(i => new { method = (string)i["method"], data = Reply(aUser, (string)i["method"], i["data"], aSession) }) });
				case "score":
					aUser["score"] = Math.Max((int)aUser["score"], (int?)data["score"] ?? 0);
					return JObject.FromObject(new { ok = true, feed_context = "score" });
				case "awardachievement":
					JArray achievements = (JArray)(aUser["achievements"] ?? (aUser["achievements"] = new JArray()));
					if (!achievements.Any(a => (int)a["id"] == (int)data["id"]))
						achievements.Add(new JObject { { "id", data["id"] }, { "ts", Session.Now() } });
					return new JObject { { "ok", true } };
				case "awardlevel":
					aUser["level"] = Math.Max((int)aUser["level"], (int?)data["id"] ?? 0);
					return new JObject();
				case "consume":
				case "log":
					return new JObject { { "ok", true } };
				case "longlivedaccesstoken":
					return JObject.FromObject(new { access_token = (string)aUser["token"], expires_in = 60 * 24 * 3600 });
				case "apprequest":
					List<int> recipients = data["to"] == null ? new List<int>() : data["to"].Values<int>().ToList();
					return JObject.FromObject(new {
						title = "Poker", message = (string)aUser["first_name"] + " invites you to play.", referrer = (string)data["context"], method = "apprequests", data = (string)data["context"],
						to = recipients.Select(World.User).Where(u => u != null).Select(u => ulong.Parse((string)u["foreign_id"]))
					});
				case "feed":
					JObject friend = (int?)data["to"] > 0 ? World.User((int)data["to"]) : null;
					return JObject.FromObject(new {
						name = (string)data["context"], link = "https://127.0.0.1/" + (string)data["context"], picture = (string)aUser["picture"], caption = (string)data["context"],
						description = (string)aUser["first_name"] + ": " + (string)data["context"], method = "feed", id = (string)data["context"], to = friend == null ? null : (string)friend["foreign_id"]
					});
				default:
					throw new IqError(404, "Unknown method: " + aMethod);
			}
		}

		/// <summary>Answers the calls included with a request inside its reply, under each call's method name.</summary>
		public static void AddIncludes(JObject aUser, JToken aReply, JToken aInclude, Session aSession) {
			if (!(aReply is JObject reply) || !(aInclude is JArray includes))
				return;
			foreach (JObject include in includes.Children<JObject>())
				reply[(string)include["method"]] = Reply(aUser, (string)include["method"], include["data"], aSession);
		}

		/// <summary>Adds a bundle's chips_N and gold_N products to the user.</summary>
		private static void Credit(JObject aUser, string aBundleID) {
			JObject bundle = World.Data["bundles"].Children<JObject>().FirstOrDefault(b => (string)b["id"] == aBundleID);
			if (bundle == null)
				return;
			foreach (JProperty product in ((JObject)bundle["products"]).Properties()) {
				string[] parts = product.Name.Split('_');
				long amount = parts.Length == 2 && long.TryParse(parts[1], out long each) ? each * (int)product.Value : 0;
				if (parts[0] == "chips" || parts[0] == "gold")
					aUser[parts[0]] = (long)aUser[parts[0]] + amount;
			}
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

		public void Stop() {
			_listener.Close();
		}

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
				}
			}
		}

		private void Answer(HttpListenerContext aContext) {
			HttpListenerResponse response = aContext.Response;
			response.AddHeader("Access-Control-Allow-Origin", "*");
			string body;
			if (aContext.Request.Url.AbsolutePath.EndsWith("crossdomain.xml")) {
				response.ContentType = "text/xml";
				body = "<?xml version=\"1.0\"?>\n<cross-domain-policy><allow-access-from domain=\"*\"/></cross-domain-policy>\n";
			} else if (aContext.Request.HttpMethod == "POST") {
				response.ContentType = "application/json";
				string text = new StreamReader(aContext.Request.InputStream, Encoding.UTF8).ReadToEnd();
				// A form post carries the JSON as a field's value.
				if (!text.TrimStart().StartsWith("{"))
					text = WebUtility.UrlDecode(text.Substring(text.IndexOf('=') + 1));
				body = Call(JObject.Parse(text)).ToString(Formatting.None);
			} else {
				response.StatusCode = 404;
				body = "Not found";
			}
			byte[] bytes = Encoding.UTF8.GetBytes(body);
			response.ContentLength64 = bytes.Length;
			response.OutputStream.Write(bytes, 0, bytes.Length);
			response.Close();
		}

		private static JObject Call(JObject aRequest) {
			string method = (string)aRequest["method"];
			lock (World.Sync) {
				try {
					JObject user = World.UserByToken((string)aRequest["access_token"]);
					if (user == null && method == "scoresunauthenticated")
						user = World.Users.First();
					if (user == null)
						throw new IqError(401, "Invalid access token");
					JToken reply = IqBackEnd.Reply(user, method, aRequest["data"], null);
					if (method == "auth") {
						foreach (string include in new[] { "achievements", "countries", "products", "bundles", "config" })
							reply[include] = IqBackEnd.Reply(user, include, null, null);
						reply["user"] = World.IqUser(user);
					}
					IqBackEnd.AddIncludes(user, reply, aRequest["include"], null);
					return new JObject { { "method", method }, { "data", reply } };
				} catch (IqError error) {
					return new JObject { { "error", error.Code }, { "method", method }, { "message", error.Message } };
				}
			}
		}
	}
}
