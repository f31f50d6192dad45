// Stand-in for the game server and the IQ HTTP back end: the "action" commands of a logged-in client and the replies its controllers handle.
using System;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer {
	public partial class Session {
		private void HandleAction(string aCommand, JObject aData) {
			int userID = (int?)aData["userid"] ?? 0;
			int itemID = (int?)aData["itemid"] ?? 0;
			switch (aCommand) {
				#region Lobby
				case "setplayerlocation":
					User["location"] = Location = (int)aData["newplayerlocation"];
					// The tables to join, then one create-table entry a level (its id the level's, negated).
					Action("tablelist", new { list = World.Tables.Where(t => t.Location == Location && t.MayJoin(User)).Select(t => t.Json(User))
						.Concat(World.Data["levels"].Select(l => new JObject { { "tableid", -(int)l["id"] }, { "level", l["id"] }, { "playermaxcount", 9 } })) });
					break;
				case "gotogame":
					int location = (int)aData["level"] > 0 ? (int)aData["level"] : Location;
					GameTable quick = World.Tables.Where(t => t.Location == location && t.Privacy == 0 && t.FreeSeat() >= 0).OrderByDescending(t => t.SeatedCount).FirstOrDefault();
					(quick ?? NewTable(location, 0, 9)).Join(this);
					break;
				case "gotonewgame":
					NewTable(Location, (int)aData["level"], (int)aData["maxplayercount"] > 1 ? Math.Min((int)aData["maxplayercount"], 9) : 5).Join(this);
					break;
				case "gotochosengame":
				case "gotogamewithuser":
					int tableID = (int?)aData["tableid"] ?? 0;
					GameTable table = aCommand == "gotogamewithuser" ? World.TableOf(userID) : tableID < 0 ? NewTable(Location, -tableID, 9, (int?)aData["tableprivacylevel"] ?? 0)
						: World.Tables.FirstOrDefault(t => t.Id == tableID);
					if (table == null || !table.MayJoin(User)) {
						Action("chosengameunavailable", new { reason = "The table is not available." });
						break;
					}
					if (table.Creator == UserID && aData["tableprivacylevel"] != null)
						table.Privacy = (int)aData["tableprivacylevel"];
					table.Join(this);
					break;
				#endregion

				#region Table
				case "leavegame":
					Action("statuschange", new { newstatus = "lobby" });
					if (Table != null)
						Table.Leave(this);
					OwnChips();
					break;
				case "sitdown":
					if (Table == null)
						Action("sitdownfailed", new { code = 1, reason = "Not at a table." });
					else
						Table.SitDown(this, (int)aData["index"], (long)aData["buyin"]);
					break;
				case "standup":
					if (Table != null)
						Table.StandUp(this);
					break;
				case "say":
					if (Table != null) {
						Table.Broadcast("say", s => new { userid = UserID, index = Seat, smiley = (int)aData["smiley"] });
						Advance(User, (key, param) => key == "use_any_emoticon" || (key == "use_specific_emoticon" && param == (int)aData["smiley"]));
					}
					break;
				case "wear":
				case "consume":
					// Wearing item -1 (the client's "none") or 0 takes the worn item off; a consumable costs its chippricetouse from the seat's chips.
					bool owned = itemID <= 0 || World.Ids(User, "vanityitems").Contains(itemID);
					long price = aCommand == "consume" ? (long?)World.Item("vanityitems", itemID)?["chippricetouse"] ?? 0 : 0;
					bool afforded = price <= (Seat >= 0 ? Table.Seats[Seat].Chips : 0);
					if (owned && afforded && Table != null) {
						if (price > 0) {
							Table.Seats[Seat].Chips -= price;
							Table.Broadcast("chips", s => new { index = Seat, amount = Table.Seats[Seat].Chips });
							OwnChips();
						}
						Table.WearOrConsume(this, aCommand, itemID);
					} else if (aCommand == "consume")
						Action("consumefailed", new { message = !owned ? "You don't own this item." : Table == null ? "Not at a table." : "Not enough chips." });
					break;
				case "addchipstogame":
					long amount = Math.Min((long)aData["amount"], (long)User["chips"]);
					if (Seat >= 0 && amount > 0) {
						World.Add(User, "chips", -amount);
						Table.Seats[Seat].Chips += amount;
						Table.Broadcast("chips", s => new { index = Seat, amount = Table.Seats[Seat].Chips });
						OwnChips();
						// A table waiting for this seat's rebuy goes on.
						System.Threading.Monitor.PulseAll(World.Sync);
					}
					break;
				case "dofreebuyin":
					long added = (int?)aData["freechips"] > 0 ? (long)aData["freechips"] : (long)World.Level(Table != null ? Table.LevelID : 0)["minchips"];
					World.Add(User, "chips", added);
					Action("dofreebuyinsuccess", new { added });
					OwnChips();
					break;
				case "bet":
				case "fold":
					if (Table == null || !Table.Act(this, aCommand, aData))
						Action("invalidplayturn", new { message = "It is not your turn." });
					break;
				case "showmyhand":
					if (Seat >= 0 && Table.Seats[Seat].Hand != null)
						Table.Broadcast("showhand", s => new { index = Seat, cards = GameTable.CardsJson(Table.Seats[Seat].Hand) });
					break;
				case "devcmd-678811":
					DevCommand((string)aData["devcmd"]);
					break;
				#endregion

				#region Friends, profile, items, rewards
				case "requestuserstats":
					JObject user = World.User(userID);
					JToken stats = user == null ? null : (user["stats"] ?? new JObject()).DeepClone();
					if (stats != null) {
						stats["chips"] = (long?)user["chips"] ?? 0;
						stats["gold"] = (long?)user["gold"] ?? 0;
						// Gold is worth chips at the gold items' rate.
						stats["totalgoldvalue"] = (long)stats["gold"] * (long)World.Data["golditems"][0]["chipvalue"] / (long)World.Data["golditems"][0]["goldvalue"];
						stats["fortuneitems"] = user["fortuneitems"] ?? new JArray();
						stats["totalfortunevalue"] = stats["fortuneitems"].Sum(o => (long)World.Item("fortuneitems", o["id"])["chipvalue"] * (int)o["amount"]);
						(int highest, int highestStars) = Highest(user);
						stats["highestwealthstatus"] = highest;
						stats["highestwealthstatusstars"] = highestStars;
					}
					Action("anyuserstats", new { userid = userID, success = user != null, stats });
					break;
				case "dobuddyrequest":
				case "cancelbuddyrequest":
				case "removebuddy":
				case "buddyrequestaccept":
				case "buddyrequestreject":
					IqBackEnd.Buddy(User, aCommand, userID);
					break;
				case "inviteusertoplay":
					// An on-air message to the invited user, naming the inviting one (its player), its join button following the inviter.
					JObject invitedUser = World.User(userID);
					((JArray)invitedUser?["messages"])?.Add(JObject.FromObject(new {
						message_id = World.NewTableID(), target = "user", to = new[] { userID }, priority = 2, type = "userinvitetoplay", cooldown = 0, headline = "Join me",
						message = User["first_name"] + " invites you to play.", foreign_id = 0, ts = Now(), chipreward = 0,
						variables = new { chip_reward = 0, user_id = userID, inviting_user = UserID, button_destination = "invitetoplay", image_url = "", mobile_image_url = "" }
					}));
					Session invited = World.SessionOf(userID);
					if (invited != null)
						invited.PushIq("messages", IqBackEnd.Reply(invited.User, "messages", null, invited));
					break;
				case "toplistrequest":
					PushIq("scores", IqBackEnd.Reply(User, "scores", null, this));
					break;
				case "buyfortuneitem":
				case "sellfortuneitem":
					TradeFortuneItem(aCommand == "buyfortuneitem", itemID, (int)aData["count"]);
					break;
				case "buyfreeproduct":
					BuyFreeProduct((int)aData["productid"]);
					break;
				case "requestonairmessages":
					PushIq("messages", IqBackEnd.Reply(User, "messages", null, this));
					break;
				case "onairmessageread":
				case "onairmessagedelete":
					JObject message = User["messages"].Children<JObject>().FirstOrDefault(m => (int)m["message_id"] == (int)aData["messageid"]);
					if (message != null && aCommand == "onairmessagedelete")
						message.Remove();
					else if (message != null && message["read"] == null) {
						message["read"] = true;
						World.Add(User, "chips", (long)message["chipreward"]);
						Action("onairmessagereadreward", new { messageid = (int)message["message_id"], chipreward = (long)message["chipreward"] });
						OwnChips();
					}
					break;
				case "claimwealthstatusreward":
					int status = WealthStatus();
					long reward = status > ((int?)User["claimedwealthstatus"] ?? 0) ? (long)World.Data["wealthstatuses"][status]["chipreward"] : 0;
					if (reward > 0) {
						User["claimedwealthstatus"] = status;
						World.Add(User, "chips", reward);
					}
					Action("wealthstatusrewardclaimed", new { claimsuccess = reward > 0, chipreward = reward });
					OwnChips();
					break;
				case "requestdailychallenges":
					DailyChallenges(false);
					break;
				case "claimdailychallengereward":
					JObject challenge = User["dailychallenges"].Children<JObject>().FirstOrDefault(c => (string)c["key"] == (string)aData["key"]);
					if (challenge == null || !(bool)challenge["finished"] || (bool)challenge["claimed"]) {
						// The reason names the challenge, as the client's slots compare it with their key.
						Action("claimdailychallengerewardfailed", new { reason = (string)aData["key"] });
						break;
					}
					challenge["claimed"] = true;
					World.Add(User, "chips", (long)challenge["chipreward"]);
					Action("claimdailychallengerewardsuccess", new { key = (string)challenge["key"], chipreward = (long)challenge["chipreward"] });
					OwnChips();
					break;
				#endregion

				default:
					Error("Unknown command: " + aCommand);
					break;
			}
		}

		#region Helpers
		private GameTable NewTable(int aLocation, int aLevel, int aMaxPlayers, int aPrivacy = 0) {
			var table = new GameTable(new JObject { { "tableid", World.NewTableID() }, { "location", aLocation }, { "level", (int)World.Level(aLevel)["id"] }, { "playermaxcount", aMaxPlayers },
				{ "creatorid", UserID }, { "privacylevel", aPrivacy }, { "bots", new JArray(World.Users.Where(u => u["bot"] != null).Take(2).Select(u => u["id"])) } });
			World.Tables.Add(table);
			World.LobbyBroadcast(aLocation, "tableadd", s => new JObject { { "newtable", table.Json(s.User) } });
			return table;
		}

		/// <summary>The buddy list, the buddy requests both ways and the friends' states, after the login and each change.</summary>
		internal void Buddies() {
			PushIq("buddylistfull", IqBackEnd.Reply(User, "buddylistfull", null, this));
			PushIq("buddyrequests", IqBackEnd.Reply(User, "buddyrequests", null, this));
			FriendStates();
		}

		internal void FriendStates() {
			Action("friendstates", new {
				list = World.Ids(User, "friends").Select(id => {
					GameTable table = World.TableOf(id);
					Session session = World.SessionOf(id);
					return new {
						userid = id, online = session != null || table != null, locationid = table != null ? table.Location : session != null ? session.Location : -1,
						tableid = table != null ? table.Id : 0, tableprivacylevel = table != null ? table.Privacy : 0
					};
				})
			});
		}

		private int WaitLeft(JObject aProduct) => Math.Max(0, ((int?)User["claims"]?[aProduct["id"].ToString()] ?? 0) + (int)aProduct["waitseconds"] - Now());

		private void FreeProducts() {
			Action("freeproducts", new { list = World.Data["freeproducts"].Select(p => new { id = p["id"], chips = p["chips"], gold = p["gold"], limit = p["limit"], waitsecondsleft = WaitLeft((JObject)p) }) });
		}

		/// <summary>Each free product once per its wait; the low-chips boost only below the smallest buy-in.</summary>
		private void BuyFreeProduct(int aProductID) {
			JObject product = World.Item("freeproducts", aProductID);
			int waitLeft = product == null ? 0 : WaitLeft(product);
			if (product == null || waitLeft > 0 || (aProductID == 0 && (long)User["chips"] >= (long)World.Data["levels"][0]["minchips"])) {
				Action("buyfreeproductfailed", new { productid = aProductID, reason = waitLeft > 0 ? "Not yet available." : "Not available.", waitsecondsleft = waitLeft });
				return;
			}
			(User["claims"] ?? (User["claims"] = new JObject()))[aProductID.ToString()] = Now();
			World.Add(User, "chips", (long)product["chips"]);
			World.Add(User, "gold", (long)product["gold"]);
			Action("buyfreeproductsuccess", new { productid = aProductID, chipsadded = product["chips"], goldadded = product["gold"], waitsecondsleft = product["waitseconds"] });
			OwnChips();
			OwnGold();
			FreeProducts();
			Advance(User, (key, param) => key == "claim_freechips");
		}

		private void TradeFortuneItem(bool aBuy, int aItemID, int aCount) {
			JObject item = World.Item("fortuneitems", aItemID);
			JObject mine = User["fortuneitems"].Children<JObject>().FirstOrDefault(o => (int)o["id"] == aItemID);
			int have = mine == null ? 0 : (int)mine["amount"];
			int gold = item == null ? 0 : (int)item[aBuy ? "goldpricebuy" : "goldpricesell"] * aCount;
			if (item == null || aCount <= 0 || (aBuy ? gold > (int)User["gold"] : have < aCount)) {
				Action(aBuy ? "buyfortuneitemfailed" : "sellfortuneitemfailed", new { reason = aBuy ? "Not enough gold." : "Not enough items." });
				return;
			}
			GiveFortuneItem(aItemID, aBuy ? aCount : -aCount);
			World.Add(User, "gold", aBuy ? -gold : gold);
			OwnGold();
		}

		/// <summary>Changes an owned amount; a set completed for the first time pays its reward.</summary>
		internal void GiveFortuneItem(int aItemID, int aCount) {
			var owned = (JArray)User["fortuneitems"];
			JObject mine = owned.Children<JObject>().FirstOrDefault(o => (int)o["id"] == aItemID);
			if (mine == null)
				owned.Add(mine = new JObject { { "id", aItemID }, { "amount", 0 } });
			mine["amount"] = (int)mine["amount"] + aCount;
			if ((int)mine["amount"] <= 0)
				mine.Remove();
			Action("ownfortuneitems", new { list = owned });
			var have = owned.Select(o => (int)o["id"]).ToList();
			foreach (JObject set in World.Data["fortunesets"].Where(s => !World.Ids(User, "rewardedsets").Contains((int)s["id"]) && s["neededfortuneitems"].Values<int>().All(have.Contains))) {
				World.SetIds(User, "rewardedsets", World.Ids(User, "rewardedsets").Append((int)set["id"]));
				World.Add(User, "chips", (long)set["chipreward"]);
				Action("fortunesetrewardreceived", new { fortunesetid = set["id"], chips = set["chipreward"] });
				OwnChips();
			}
		}

		/// <summary>The user's daily challenges; a major list makes the client follow them anew.</summary>
		internal void DailyChallenges(bool aMajor) {
			Action("dailychallenges", new { list = User["dailychallenges"], secondsleft = 86400 - Now() % 86400, major = aMajor });
		}

		/// <summary>Advances by aCount each unfinished daily challenge of aUser that aDid names by its key and param, finished at its times; its client gets the list (not major).</summary>
		internal static void Advance(JObject aUser, Func<string, int, bool> aDid, int aCount = 1) {
			var advanced = aUser["dailychallenges"].Children<JObject>().Where(c => !(bool)c["finished"] && aDid((string)c["key"], (int)c["param"])).ToList();
			foreach (JObject challenge in advanced) {
				challenge["counter"] = Math.Min((int)challenge["times"], (int)challenge["counter"] + aCount);
				challenge["finished"] = (int)challenge["counter"] == (int)challenge["times"];
			}
			if (advanced.Count > 0)
				World.SessionOf((int)aUser["id"])?.DailyChallenges(false);
		}

		private int WealthStatus(JObject aUser = null) => Math.Max(0, World.Data["wealthstatuses"].ToList().FindLastIndex(w => (long)w["wealthlimit"] <= World.Wealth(aUser ?? User)));

		/// <summary>The last of the status' starlimits the wealth reaches; 5 is all five stars, the status mastered.</summary>
		private int WealthStars(JObject aUser = null) => Math.Max(0, World.Data["wealthstatuses"][WealthStatus(aUser)]["starlimits"].Values<long>().ToList().FindLastIndex(l => l <= World.Wealth(aUser ?? User)));

		/// <summary>The highest status aUser has reached and the most stars in it: the one kept from the rounds before, or the one its wealth is in now.</summary>
		private (int Status, int Stars) Highest(JObject aUser) {
			int status = WealthStatus(aUser), stars = WealthStars(aUser), highest = (int?)aUser["highestwealthstatus"] ?? -1;
			return highest > status ? (highest, (int)aUser["highestwealthstars"]) : (status, highest == status ? Math.Max(stars, (int)aUser["highestwealthstars"]) : stars);
		}

		/// <summary>After a round: wealthstatusupdate when the own wealth reached a status higher than any before (flagged changed, rewarded) or more stars in the highest; a drop and the way back up tell nothing.</summary>
		internal void WealthStatusUpdate() {
			int status = WealthStatus(), stars = WealthStars(), highest = (int)User["highestwealthstatus"], highestStars = (int)User["highestwealthstars"];
			User["wealthstatus"] = status;
			User["wealthstars"] = stars;
			(User["highestwealthstatus"], User["highestwealthstars"]) = Highest(User);
			if (status > highest || (status == highest && stars > highestStars))
				Action("wealthstatusupdate", new { wealthstatus = status, stars, chipreward = status > highest ? World.Data["wealthstatuses"][status]["chipreward"] : 0, wealthstatuschanged = status > highest });
		}

		/// <summary>The developer commands of the client's debug menu, and a few for connection events.</summary>
		private void DevCommand(string aText) {
			string[] words = (aText ?? string.Empty).Split(' ');
			switch (words[0]) {
				case "iddqd_reset":
					JObject original = World.Original["users"].Children<JObject>().First(u => (int)u["id"] == UserID);
					User["chips"] = original["chips"];
					User["gold"] = original["gold"];
					User["wealthstatus"] = WealthStatus();
					User["wealthstars"] = WealthStars();
					OwnChips();
					OwnGold();
					// The bots play again as they started: calling, at the set speed.
					World.FastBots = false;
					Table?.DevCommand(words[0]);
					break;
				case "iddqd_dropme":
					System.Threading.Tasks.Task.Run(() => Context.WebSocket.Close());
					break;
				case "iddqd_fastbots":
					World.FastBots = true;
					break;
				default:
					if (words[0].StartsWith("iddqd_") && Table != null)
						Table.DevCommand(words[0]);
					else if (!Push(words, "devcmd"))
						Error("Unknown developer command: " + aText);
					break;
			}
		}

		/// <summary>The pushes a developer command or an operator's line on the server's input asks for (aReason tells which); false for another word.</summary>
		internal bool Push(string[] aWords, string aReason) {
			switch (aWords[0]) {
				case "ping":
					Send("conn", Body("ping"));
					return true;
				case "disconnect":
					Send("conn", Body("disconnect", new { code = aWords.Length > 1 && int.TryParse(aWords[1], out int number) ? number : 0, reason = aReason, message = "Disconnected by " + (aReason == "devcmd" ? "a developer command." : "the server's operator."), disconnect = true }));
					return true;
				case "restartwarning":
				case "iqroundend":
				case "showgameinstructions":
				case "timedoutfromgame":
					Action(aWords[0]);
					return true;
				default:
					return false;
			}
		}

		internal static int Now() => (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
		#endregion
	}
}
