// Stand-in for the game server and the IQ HTTP back end: the "action" commands of a logged-in client and the replies its controllers handle.
using System;
using System.Collections.Generic;
using System.Linq;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    public partial class Session
    {
        private void HandleAction(string aCommand, JObject aData)
        {
            int userID = (int?)aData["userid"] ?? 0;
            switch (aCommand)
            {
                #region Lobby
                case "setplayerlocation":
                    Location = (int)aData["newplayerlocation"];
                    User["location"] = Location;
                    TableList();
                    break;
                case "gotogame":
                    int location = (int)aData["level"] > 0 ? (int)aData["level"] : Location;
                    GameTable quick = World.Tables.Where(t => t.Location == location && t.Privacy == 0 && t.FreeSeat() >= 0)
                        .OrderByDescending(t => t.SeatedCount).FirstOrDefault();
                    (quick ?? NewTable(location, (int)World.Data["levels"][0]["id"], 5)).Join(this);
                    break;
                case "gotochosengame":
                    GameTable chosen = World.Tables.FirstOrDefault(t => t.Id == (int)aData["tableid"]);
                    if (chosen == null || !chosen.MayJoin(User))
                        Action("chosengameunavailable", new { reason = "The table is not available." });
                    else
                    {
                        if (chosen.Creator == UserID)
                            chosen.Privacy = (int)aData["tableprivacylevel"];
                        chosen.Join(this);
                    }
                    break;
                case "gotonewgame":
                    int level = World.Level((int)aData["level"]) != null ? (int)aData["level"] : (int)World.Data["levels"][0]["id"];
                    int maxPlayers = (int)aData["maxplayercount"] > 1 ? Math.Min((int)aData["maxplayercount"], 9) : 5;
                    NewTable(Location, level, maxPlayers).Join(this);
                    break;
                case "gotogamewithuser":
                    GameTable friendTable = World.TableOf((int)aData["userid"]);
                    if (friendTable == null || !friendTable.MayJoin(User))
                        Action("chosengameunavailable", new { reason = "The player is not at a table." });
                    else
                        friendTable.Join(this);
                    break;
                #endregion

                #region Table
                case "leavegame":
                    if (Table != null)
                        Table.Leave(this);
                    Action("statuschange", new { newstatus = "lobby" });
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
                    if (Table != null)
                        Table.Broadcast("say", s => new { userid = UserID, index = Seat, smiley = (int)aData["smiley"] });
                    break;
                case "wear":
                case "consume":
                    int itemID = (int)aData["itemid"];
                    bool owned = World.Ids(User, "vanityitems").Contains(itemID);
                    if (aCommand == "consume" && (!owned || Table == null))
                        Action("consumefailed", new { message = owned ? "Not at a table." : "You don't own this item." });
                    else if (Table != null && (owned || itemID == 0))
                        Table.WearOrConsume(this, aCommand, itemID);
                    break;
                case "addchipstogame":
                    long amount = Math.Min((long)aData["amount"], (long)User["chips"]);
                    if (Table != null && Seat >= 0 && amount > 0)
                    {
                        User["chips"] = (long)User["chips"] - amount;
                        Table.Seats[Seat].Chips += amount;
                        Table.Broadcast("chips", s => new { index = Seat, amount = Table.Seats[Seat].Chips });
                        OwnChips();
                    }
                    break;
                case "dofreebuyin":
                    long added = (int?)aData["freechips"] > 0 ? (int)aData["freechips"] : (long)(Table != null ? Table.Level["minchips"] : World.Data["levels"][0]["minchips"]);
                    User["chips"] = (long)User["chips"] + added;
                    Action("dofreebuyinsuccess", new { added });
                    OwnChips();
                    break;
                case "bet":
                case "fold":
                    if (Table == null || !Table.Act(this, aCommand, aData))
                        Action("invalidplayturn", new { message = "It is not your turn." });
                    break;
                case "showmyhand":
                    if (Table != null && Seat >= 0 && Table.Seats[Seat].Hand != null)
                        Table.Broadcast("showhand", s => new { index = Seat, cards = GameTable.CardsJson(Table.Seats[Seat].Hand) });
                    break;
                case "devcmd-678811":
                    DevCommand((string)aData["devcmd"]);
                    break;
                #endregion

                #region Friends and profile
                case "requestuserstats":
                    UserStats(userID);
                    break;
                case "dobuddyrequest":
                case "cancelbuddyrequest":
                case "removebuddy":
                case "buddyrequestaccept":
                case "buddyrequestreject":
                    Buddies.Change(User, aCommand, userID);
                    FriendStates();
                    break;
                case "inviteusertoplay":
                    Session invited = World.SessionOf(userID);
                    if (invited != null)
                        invited.PushIq("messages", IqBackEnd.Reply(invited.User, "messages", null, invited));
                    break;
                case "toplistrequest":
                    PushIq("scores", IqBackEnd.Reply(User, "scores", new JObject { { "type", "all" } }, this));
                    break;
                #endregion

                #region Items, free products, messages
                case "buyfortuneitem":
                case "sellfortuneitem":
                    TradeFortuneItem(aCommand == "buyfortuneitem", (int)aData["itemid"], (int)aData["count"]);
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
                    if (message == null)
                        break;
                    if (aCommand == "onairmessagedelete")
                        message.Remove();
                    else if ((long?)message["chipreward"] > 0 && message["read"] == null)
                    {
                        message["read"] = true;
                        User["chips"] = (long)User["chips"] + (long)message["chipreward"];
                        Action("onairmessagereadreward", new { messageid = (int)message["message_id"], chipreward = (long)message["chipreward"] });
                        OwnChips();
                    }
                    break;
                case "claimwealthstatusreward":
                    int status = WealthStatus();
                    bool claimable = status > ((int?)User["claimedwealthstatus"] ?? 0);
                    long chipReward = claimable ? (long)World.Data["wealthstatuses"][status]["chipreward"] : 0;
                    if (claimable)
                    {
                        User["claimedwealthstatus"] = status;
                        User["chips"] = (long)User["chips"] + chipReward;
                    }
                    Action("wealthstatusrewardclaimed", new { claimsuccess = claimable, chipreward = chipReward });
                    OwnChips();
                    break;
                case "requestdailychallenges":
                    DailyChallenges();
                    break;
                case "claimdailychallengereward":
                    JObject challenge = User["dailychallenges"].Children<JObject>().FirstOrDefault(c => (string)c["key"] == (string)aData["key"]);
                    if (challenge == null || !(bool)challenge["finished"] || (bool)challenge["claimed"])
                        Action("claimdailychallengerewardfailed", new { reason = challenge == null ? "Unknown challenge." : "The challenge can't be claimed." });
                    else
                    {
                        challenge["claimed"] = true;
                        User["chips"] = (long)User["chips"] + (long)challenge["chipreward"];
                        Action("claimdailychallengerewardsuccess", new { key = (string)challenge["key"], chipreward = (long)challenge["chipreward"] });
                        OwnChips();
                        DailyChallenges();
                    }
                    break;
                #endregion

                default:
                    Send("error", Body("error", new { code = 404, reason = "Unknown command: " + aCommand }));
                    break;
            }
        }

        #region Helpers
        private void TableList()
        {
            Action("tablelist", new { list = World.Tables.Where(t => t.Location == Location && t.MayJoin(User)).Select(t => t.Json(User)) });
        }

        private GameTable NewTable(int aLocation, int aLevel, int aMaxPlayers)
        {
            var table = new GameTable(new JObject { { "tableid", World.NewTableID() }, { "location", aLocation }, { "level", aLevel },
                { "playermaxcount", aMaxPlayers }, { "creatorid", UserID }, { "bots", new JArray(World.Users.Where(u => u["bot"] != null).Take(2).Select(u => u["id"])) } });
            World.Tables.Add(table);
            World.LobbyBroadcast(aLocation, "tableadd", s => new JObject { { "newtable", table.Json(s.User) } });
            return table;
        }

        internal void FriendStates()
        {
            Action("friendstates", new
            {
                list = World.Ids(User, "friends").Select(id =>
                {
                    GameTable table = World.TableOf(id);
                    Session session = World.SessionOf(id);
                    bool online = session != null || (World.User(id) != null && World.User(id)["bot"] != null);
                    return new { userid = id, online, locationid = table != null ? table.Location : (session != null ? session.Location : -1), tableid = table != null ? table.Id : 0, tableprivacylevel = table != null ? table.Privacy : 0 };
                })
            });
        }

        private void FreeProducts()
        {
            var claims = User["claims"] as JObject ?? new JObject();
            Action("freeproducts", new
            {
                list = World.Data["freeproducts"].Children<JObject>().Select(p => new
                {
                    id = (int)p["id"], chips = (long)p["chips"], gold = (int)p["gold"], limit = (string)p["limit"],
                    waitsecondsleft = Math.Max(0, (int)((long?)claims[(string)p["id"]] ?? 0) + (int)p["waitseconds"] - Now())
                })
            });
        }

        private void BuyFreeProduct(int aProductID)
        {
            JObject product = World.Item("freeproducts", aProductID);
            var claims = User["claims"] as JObject ?? (JObject)(User["claims"] = new JObject());
            int waitLeft = product == null ? 0 : Math.Max(0, (int)((long?)claims[aProductID.ToString()] ?? 0) + (int)product["waitseconds"] - Now());
            if (product == null || waitLeft > 0 || (aProductID == 0 && (long)User["chips"] >= (long)World.Data["levels"][0]["minchips"]))
            {
                Action("buyfreeproductfailed", new { productid = aProductID, reason = product == null ? "Unknown product." : waitLeft > 0 ? "Not yet available." : "You have enough chips.", waitsecondsleft = waitLeft });
                return;
            }
            claims[aProductID.ToString()] = Now();
            User["chips"] = (long)User["chips"] + (long)product["chips"];
            User["gold"] = (int)User["gold"] + (int)product["gold"];
            Action("buyfreeproductsuccess", new { productid = aProductID, chipsadded = (long)product["chips"], goldadded = (int)product["gold"], waitsecondsleft = (int)product["waitseconds"] });
            OwnChips();
            OwnGold();
            FreeProducts();
        }

        private void TradeFortuneItem(bool aBuy, int aItemID, int aCount)
        {
            JObject item = World.Item("fortuneitems", aItemID);
            var owned = (JArray)User["fortuneitems"];
            JObject mine = owned.Children<JObject>().FirstOrDefault(o => (int)o["id"] == aItemID);
            int have = mine == null ? 0 : (int)mine["amount"];
            int gold = item == null ? 0 : (int)item[aBuy ? "goldpricebuy" : "goldpricesell"] * aCount;
            string reason = item == null || aCount <= 0 ? "Unknown item." : aBuy && gold > (int)User["gold"] ? "Not enough gold." : !aBuy && have < aCount ? "You don't have that many." : null;
            if (reason != null)
            {
                Action(aBuy ? "buyfortuneitemfailed" : "sellfortuneitemfailed", new { reason });
                return;
            }
            if (mine == null)
                owned.Add(mine = new JObject { { "id", aItemID }, { "amount", 0 } });
            mine["amount"] = have + (aBuy ? aCount : -aCount);
            if ((int)mine["amount"] == 0)
                mine.Remove();
            User["gold"] = (int)User["gold"] + (aBuy ? -gold : gold);
            OwnGold();
            Action("ownfortuneitems", new { list = owned });
            if (aBuy)
                CheckFortuneSets();
        }

        /// <summary>A completed fortune set pays its reward once.</summary>
        internal void CheckFortuneSets()
        {
            List<int> have = User["fortuneitems"].Children<JObject>().Where(o => (int)o["amount"] > 0).Select(o => (int)o["id"]).ToList();
            List<int> rewarded = World.Ids(User, "rewardedsets");
            foreach (JObject set in World.Data["fortunesets"].Children<JObject>())
            {
                int id = (int)set["id"];
                if (rewarded.Contains(id) || !set["neededfortuneitems"].Values<int>().All(have.Contains))
                    continue;
                rewarded.Add(id);
                World.SetIds(User, "rewardedsets", rewarded);
                User["chips"] = (long)User["chips"] + (long)set["chipreward"];
                Action("fortunesetrewardreceived", new { fortunesetid = id, chips = (long)set["chipreward"] });
                OwnChips();
            }
        }

        private void UserStats(int aUserID)
        {
            JObject user = World.User(aUserID);
            if (user == null)
            {
                Action("anyuserstats", new { userid = aUserID, success = false });
                return;
            }
            long chips = (long?)user["chips"] ?? 0;
            var fortunes = user["fortuneitems"] ?? new JArray();
            long fortuneValue = fortunes.Children<JObject>().Sum(o => (long)World.Item("fortuneitems", (int)o["id"])["chipvalue"] * (int)o["amount"]);
            JToken stats = user["stats"] ?? new JObject();
            Action("anyuserstats", new
            {
                userid = aUserID,
                success = true,
                stats = new
                {
                    chips, gold = (long?)user["gold"] ?? 0, totalgoldvalue = ((long?)user["gold"] ?? 0) * 1000000, totalfortunevalue = fortuneValue,
                    fortuneitems = fortunes, besthand = stats["besthand"], handsplayed = (int?)stats["handsplayed"] ?? 0, handswon = (int?)stats["handswon"] ?? 0,
                    biggestpotwon = (long?)stats["biggestpotwon"] ?? 0, profileviewcount = (int?)stats["profileviewcount"] ?? 0,
                    highestwealthstatus = WealthStatus(user), highestwealthstatusstars = 0
                }
            });
        }

        private int WealthStatus(JObject aUser = null)
        {
            JObject user = aUser ?? User;
            long wealth = (long?)user["chips"] ?? 0;
            if (user == User && Table != null && Seat >= 0)
                wealth += Table.Seats[Seat].Chips;
            var statuses = World.Data["wealthstatuses"].Children<JObject>().ToList();
            return Math.Max(0, statuses.FindLastIndex(w => (long)w["wealthlimit"] <= wealth));
        }

        /// <summary>After a round: the wealth status update when the own wealth crossed into another status.</summary>
        internal void WealthStatusUpdate()
        {
            int status = WealthStatus();
            int before = (int?)User["wealthstatus"] ?? 0;
            User["wealthstatus"] = status;
            if (status != before)
                Action("wealthstatusupdate", new { wealthstatus = status, stars = 0, chipreward = status > before ? (long)World.Data["wealthstatuses"][status]["chipreward"] : 0, wealthstatuschanged = true });
        }

        private void DailyChallenges()
        {
            Action("dailychallenges", new { list = User["dailychallenges"], secondsleft = 86400 - Now() % 86400, major = false });
        }

        /// <summary>The developer commands the client's debug menu sends.</summary>
        private void DevCommand(string aText)
        {
            string[] words = (aText ?? string.Empty).Split(' ');
            switch (words[0])
            {
                case "iddqd_fill":
                case "iddqd_allin":
                case "iddqd_minraise":
                case "iddqd_botswin":
                case "iddqd_fastbots":
                case "iddqd_fortunes":
                    if (Table != null)
                        Table.DevCommand(words[0]);
                    break;
                case "iddqd_reset":
                    JObject original = World.Original["users"].Children<JObject>().First(u => (int)u["id"] == UserID);
                    User["chips"] = original["chips"];
                    User["gold"] = original["gold"];
                    OwnChips();
                    OwnGold();
                    break;
                case "iddqd_dropme":
                    Context.WebSocket.Close();
                    break;
                case "ping":
                    Send("conn", Body("ping"));
                    break;
                case "disconnect":
                    Send("conn", Body("disconnect", new { code = words.Length > 1 ? int.Parse(words[1]) : 0, reason = "devcmd", message = "Disconnected by a developer command.", disconnect = true }));
                    break;
                case "restartwarning":
                case "iqroundend":
                case "showgameinstructions":
                case "timedoutfromgame":
                    Action(words[0]);
                    break;
                case "iqroundchanged":
                    Action("iqroundchanged", new { whileaway = false });
                    break;
                default:
                    Send("error", Body("error", new { code = 404, reason = "Unknown developer command: " + aText }));
                    break;
            }
        }

        internal static int Now()
        {
            return (int)DateTimeOffset.UtcNow.ToUnixTimeSeconds();
        }
        #endregion
    }
}
