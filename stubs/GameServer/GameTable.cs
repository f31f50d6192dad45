// Stand-in for the game server and the IQ HTTP back end: a table with the server's bot seats and its rounds, the winner picked with the project's own Scoring.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer
{
    internal class Seat
    {
        public int Id;
        public string Name;
        public string Picture;
        public long Chips;
        public Session Human;
        public List<Card> Hand;
        public bool Folded;
        public long StreetBet;
        public int Wearing;
        public int Consuming;
    }

    public class GameTable
    {
        internal int Id, Location, LevelID, MaxPlayers, Creator, Privacy;
        internal Seat[] Seats;
        internal List<Session> Watchers = new List<Session>();
        internal bool Closed;

        private bool _running;
        private int _roundNo, _dealer = -1, _turnIndex = -1, _turnMessageID, _spawnItem;
        private Dictionary<int, Seat> _round;
        private readonly List<Card> _board = new List<Card>();
        private long _pot, _potsTotal;
        private JObject _pending;
        private string _botMode = "call";

        internal GameTable(JObject aTable)
        {
            Id = (int)aTable["tableid"];
            Location = (int)aTable["location"];
            LevelID = (int)aTable["level"];
            MaxPlayers = (int)aTable["playermaxcount"];
            Creator = (int?)aTable["creatorid"] ?? 0;
            Privacy = (int?)aTable["privacylevel"] ?? 0;
            Seats = new Seat[MaxPlayers];
            foreach (int bot in aTable["bots"].Values<int>())
                SeatBot(World.User(bot), Enumerable.Range(0, MaxPlayers).Select(i => (i * 2) % MaxPlayers).FirstOrDefault(i => Seats[i] == null));
        }

        internal JObject Level { get { return World.Level(LevelID); } }
        internal int SeatedCount { get { return Seats.Count(s => s != null); } }

        internal int FreeSeat()
        {
            return Array.FindIndex(Seats, s => s == null);
        }

        internal bool Holds(int aUserID)
        {
            return Seats.Any(s => s != null && s.Id == aUserID) || Watchers.Any(w => w.UserID == aUserID);
        }

        internal bool MayJoin(JObject aUser)
        {
            return Privacy == 0 || Creator == (int)aUser["id"] || (Privacy == 1 && World.IsFriend(aUser, Creator));
        }

        #region JSON
        internal JObject Json(JObject aViewer)
        {
            return JObject.FromObject(new
            {
                tableid = Id, level = LevelID, averagepots = _roundNo > 0 ? _potsTotal / _roundNo : 0,
                chipleaderchips = Seats.Max(s => s == null ? 0 : s.Chips), playercount = SeatedCount, playermaxcount = MaxPlayers,
                spectatorcount = Watchers.Count(w => w.Seat < 0), havefriends = Seats.Any(s => s != null && World.IsFriend(aViewer, s.Id)),
                creatorid = Creator, privacylevel = Privacy
            });
        }

        private static JObject PlayerJson(int aID, int aIndex, long aChips, JObject aUser, int aWearing, int aConsuming, bool aOwnUser)
        {
            return JObject.FromObject(new { id = aID, index = aIndex, chips = aChips, name = (string)aUser["first_name"], picture = (string)aUser["picture"], wearing = aWearing, consuming = aConsuming, ownuser = aOwnUser });
        }

        private JObject SeatJson(int aIndex, Session aViewer)
        {
            Seat seat = Seats[aIndex];
            return PlayerJson(seat.Id, aIndex, seat.Chips, World.User(seat.Id), seat.Wearing, seat.Consuming, seat.Human != null && seat.Human == aViewer);
        }

        private static JObject SpectatorJson(Session aSpectator, Session aViewer)
        {
            return PlayerJson(aSpectator.UserID, -1, 0, aSpectator.User, (int?)aSpectator.User["wearing"] ?? 0, 0, aSpectator == aViewer);
        }

        internal static JToken CardsJson(IEnumerable<Card> aCards)
        {
            return aCards == null ? JValue.CreateNull() : new JArray(aCards.Select(CardJson));
        }

        private static JObject CardJson(Card aCard)
        {
            return new JObject { { "suite", (int)aCard.suite }, { "value", aCard.value } };
        }
        #endregion

        internal void Broadcast(string aCommand, Func<Session, object> aBody)
        {
            foreach (Session watcher in Watchers.ToList())
                watcher.Action(aCommand, aBody(watcher));
        }

        private void LobbyChanged()
        {
            World.LobbyBroadcast(Location, "tablechange", s => new JObject { { "table", Json(s.User) } });
        }

        #region Joining and seats
        /// <summary>statuschange game, gameinfo, playersandspectators; a running round's state follows.</summary>
        internal void Join(Session aSession)
        {
            if (aSession.Table != null)
                aSession.Table.Leave(aSession);
            Watchers.Add(aSession);
            aSession.Table = this;
            aSession.Seat = -1;
            aSession.Location = Location;
            JObject level = Level;
            aSession.Action("statuschange", new { newstatus = "game" });
            aSession.Action("gameinfo", new
            {
                gameid = Id, level = LevelID, maxplayercount = MaxPlayers, bigblind = (long)level["bigblind"], rake = (float)level["rake"], rakemax = (long)level["rakemax"],
                turntimelimit = (int)level["turntimelimit"], playerlocation = Location, tablecreatorid = Creator, tableprivacylevel = Privacy
            });
            aSession.Action("playersandspectators", new
            {
                list = Enumerable.Range(0, MaxPlayers).Where(i => Seats[i] != null).Select(i => SeatJson(i, aSession))
                    .Concat(Watchers.Where(w => w.Seat < 0).Select(w => SpectatorJson(w, aSession)))
            });
            foreach (Session other in Watchers.Where(w => w != aSession))
                other.Action("spectatorjoin", new { user = SpectatorJson(aSession, other) });
            if (_round != null)
            {
                aSession.Action("roundrunning", new { dealer = _dealer });
                aSession.Action("catchup", new { cardsontable = CardsJson(_board), playing = _round.Select(p => new { index = p.Key, bet = p.Value.StreetBet, betfortunes = new JArray(), fold = p.Value.Folded }) });
            }
            aSession.Action("readyforgame");
            LobbyChanged();
        }

        internal void Leave(Session aSession)
        {
            int index = aSession.Seat;
            if (index >= 0)
                ReleaseSeat(aSession);
            Watchers.Remove(aSession);
            aSession.Table = null;
            foreach (Session other in Watchers)
                other.Action("playerpart", new { id = aSession.UserID, index });
            LobbyChanged();
        }

        internal void SitDown(Session aSession, int aIndex, long aBuyIn)
        {
            JObject level = Level;
            long stored = (long)aSession.User["chips"];
            long min = (long)level["minchips"], max = (long)level["maxchips"];
            if (aIndex < 0)
                aIndex = FreeSeat();
            if (aBuyIn < 0)
                aBuyIn = Math.Min(stored, max);
            if (aSession.Seat >= 0)
                aSession.Action("sitdownfailed", new { code = 1, reason = "You are already seated." });
            else if (stored < min)
                aSession.Action("notenoughchips", new { chipsneeded = min, seconds = 0 });
            else if (aBuyIn < min || aBuyIn > max || aBuyIn > stored)
                aSession.Action("sitdownfailed", new { code = 2, reason = "The buy-in is not allowed." });
            else if (aIndex < 0 || aIndex >= MaxPlayers || Seats[aIndex] != null)
                aSession.Action("sitdownfailed", new { code = 3, reason = "The seat is taken." });
            else
            {
                JObject user = aSession.User;
                Seats[aIndex] = new Seat { Id = aSession.UserID, Name = (string)user["first_name"], Picture = (string)user["picture"], Chips = aBuyIn, Human = aSession, Wearing = (int?)user["wearing"] ?? 0 };
                user["chips"] = stored - aBuyIn;
                aSession.Seat = aIndex;
                aSession.Action("sitdownsuccess", new { index = aIndex, chips = aBuyIn });
                foreach (Session other in Watchers.Where(w => w != aSession))
                    other.Action("usersitdown", new { playerid = aSession.UserID, index = aIndex, chips = aBuyIn });
                aSession.OwnChips();
                LobbyChanged();
                Kick();
            }
        }

        internal void StandUp(Session aSession)
        {
            int index = aSession.Seat;
            if (index < 0)
                return;
            ReleaseSeat(aSession);
            aSession.Action("youstandup");
            foreach (Session other in Watchers.Where(w => w != aSession))
                other.Action("playerstandup", new { index });
            aSession.OwnChips();
            LobbyChanged();
        }

        /// <summary>A player leaving the seat folds a hand still in play and takes the chips back to storage.</summary>
        private void ReleaseSeat(Session aSession)
        {
            int index = aSession.Seat;
            Seat seat = Seats[index];
            if (_round != null && _round.ContainsValue(seat) && !seat.Folded)
            {
                seat.Folded = true;
                Broadcast("fold", w => new { index, outoftime = false });
            }
            aSession.User["chips"] = (long)aSession.User["chips"] + seat.Chips;
            seat.Human = null;
            Seats[index] = null;
            aSession.Seat = -1;
            Monitor.PulseAll(World.Sync);
        }

        private void SeatBot(JObject aBot, int aIndex)
        {
            Seats[aIndex] = new Seat { Id = (int)aBot["id"], Name = (string)aBot["first_name"], Picture = (string)aBot["picture"], Chips = BotBuyIn(), Wearing = (int?)aBot["wearing"] ?? 0 };
        }

        private long BotBuyIn()
        {
            return (long)Level["maxchips"] / 2;
        }

        internal void WearOrConsume(Session aSession, string aCommand, int aItemID)
        {
            if (aCommand == "wear")
                aSession.User["wearing"] = aItemID;
            if (aSession.Seat >= 0)
            {
                if (aCommand == "wear")
                    Seats[aSession.Seat].Wearing = aItemID;
                else
                    Seats[aSession.Seat].Consuming = aItemID;
            }
            Broadcast("player" + aCommand, w => new { userid = aSession.UserID, playerindex = aSession.Seat, itemid = aItemID });
        }

        /// <summary>A bet or fold of the seat whose turn it is; false when it is not that seat's turn.</summary>
        internal bool Act(Session aSession, string aCommand, JObject aData)
        {
            int turnMessage = (int?)aData["turnmessageid"] ?? 0;
            if (_turnIndex < 0 || aSession.Seat != _turnIndex || (turnMessage > 0 && turnMessage != _turnMessageID))
                return false;
            _pending = aData;
            _pending["cmd"] = aCommand;
            Monitor.PulseAll(World.Sync);
            return true;
        }

        internal void DevCommand(string aCommand)
        {
            switch (aCommand)
            {
                case "iddqd_fill":
                    foreach (JObject bot in World.Users.Where(u => u["bot"] != null && !Holds((int)u["id"])).ToList())
                    {
                        int index = FreeSeat();
                        if (index < 0)
                            break;
                        SeatBot(bot, index);
                        Broadcast("spectatorjoin", w => new { user = PlayerJson((int)bot["id"], -1, 0, bot, 0, 0, false) });
                        Broadcast("usersitdown", w => new { playerid = (int)bot["id"], index, chips = Seats[index].Chips });
                    }
                    Kick();
                    break;
                case "iddqd_fastbots":
                    World.StepMs = 50;
                    break;
                case "iddqd_fortunes":
                    _spawnItem = (int)World.Data["fortuneitems"][0]["id"];
                    Broadcast("mainpotfreeitemspawn", w => null);
                    break;
                default:
                    _botMode = aCommand;
                    break;
            }
        }
        #endregion

        #region Rounds
        private void Kick()
        {
            if (_running || !CanPlay())
                return;
            _running = true;
            new Thread(Loop) { IsBackground = true, Name = "table " + Id }.Start();
        }

        /// <summary>Rounds follow each other while a human and another player have chips in their seats.</summary>
        private bool CanPlay()
        {
            return !Closed && Seats.Count(s => s != null && s.Chips > 0) >= 2 && Seats.Any(s => s != null && s.Human != null && s.Chips > 0);
        }

        private void Loop()
        {
            lock (World.Sync)
            {
                try
                {
                    while (CanPlay())
                    {
                        PlayRound();
                        Pause((int)World.Setting("waitseconds") * 1000);
                    }
                }
                catch (Exception ex)
                {
                    World.Log("table " + Id + ": " + ex);
                }
                finally
                {
                    _running = false;
                    _round = null;
                }
            }
        }

        /// <summary>Waits with the lock released, so clients' commands go on meanwhile.</summary>
        private void Pause(int aMilliseconds, Func<bool> aDone = null)
        {
            long end = Environment.TickCount64 + aMilliseconds;
            long left;
            while (!Closed && (aDone == null || !aDone()) && (left = end - Environment.TickCount64) > 0)
                Monitor.Wait(World.Sync, (int)left);
        }

        private static int Next(List<int> aOrder, int aIndex)
        {
            return aOrder.FirstOrDefault(i => i > aIndex, aOrder[0]);
        }

        private List<int> From(int aFirst)
        {
            List<int> order = _round.Keys.ToList();
            int start = order.IndexOf(aFirst);
            return order.Skip(start).Concat(order.Take(start)).ToList();
        }

        private int Live()
        {
            return _round.Values.Count(s => !s.Folded);
        }

        /// <summary>roundstart, payblinds, dealhands, owncurrenthand, pots, the betting streets with the deals, then the winner and wait.</summary>
        private void PlayRound()
        {
            long bigBlind = (long)Level["bigblind"];
            List<int> order = Enumerable.Range(0, MaxPlayers).Where(i => Seats[i] != null && Seats[i].Chips > 0).ToList();
            _round = order.ToDictionary(i => i, i => Seats[i]);
            foreach (Seat seat in _round.Values)
            {
                seat.Folded = false;
                seat.StreetBet = 0;
                seat.Hand = null;
            }
            _dealer = Next(order, _dealer);
            _board.Clear();
            _pot = 0;
            _roundNo++;
            Broadcast("roundstart", w => new { roundid = Id + "-" + _roundNo, dealer = _dealer });

            int small = order.Count == 2 ? _dealer : Next(order, _dealer);
            int big = Next(order, small);
            var blinds = new JArray(Blind(small, bigBlind / 2, false), Blind(big, bigBlind, true));
            Broadcast("payblinds", w => new { list = blinds });
            foreach (int index in new[] { small, big })
                Broadcast("chips", w => new { index, amount = _round[index].Chips });

            var random = new Random();
            var deck = Enumerable.Range(0, 52).Select(n => new Card { suite = (Card.Suites)(n / 13), value = n % 13 + 1 }).OrderBy(c => random.Next()).ToList();
            Func<Card> draw = () => { Card card = deck[0]; deck.RemoveAt(0); return card; };
            foreach (Seat seat in _round.Values)
                seat.Hand = new List<Card> { draw(), draw() };
            foreach (Session watcher in Watchers.ToList())
                watcher.Action("dealhands", new { toplayers = order, owncards = watcher.Seat >= 0 && _round.ContainsKey(watcher.Seat) && _round[watcher.Seat].Human == watcher ? CardsJson(_round[watcher.Seat].Hand) : new JArray() });
            HandTypes();
            Pots();

            bool more = Street(Next(order, big), bigBlind, bigBlind);
            foreach (string deal in new[] { "dealflop", "dealturn", "dealriver" })
            {
                if (!more || Closed)
                    break;
                if (deal == "dealflop")
                {
                    List<Card> flop = new List<Card> { draw(), draw(), draw() };
                    _board.AddRange(flop);
                    Broadcast(deal, w => new { cards = CardsJson(flop) });
                }
                else
                {
                    Card card = draw();
                    _board.Add(card);
                    Broadcast(deal, w => new { card = CardJson(card) });
                }
                HandTypes();
                Pause(World.StepMs);
                more = Street(Next(order, _dealer), 0, bigBlind);
            }
            if (!Closed)
                Finish(bigBlind);
            _round = null;
        }

        private JObject Blind(int aIndex, long aAmount, bool aBig)
        {
            Seat seat = _round[aIndex];
            long amount = Math.Min(aAmount, seat.Chips);
            seat.Chips -= amount;
            seat.StreetBet = amount;
            _pot += amount;
            return JObject.FromObject(new { index = aIndex, big = aBig, amount, firstround = false });
        }

        /// <summary>One betting round; false when only one hand is left.</summary>
        private bool Street(int aFirst, long aCurrentBet, long aBigBlind)
        {
            var queue = new Queue<int>(From(aFirst).Where(i => !_round[i].Folded && _round[i].Chips > 0));
            if (queue.Count < 2 && queue.All(i => _round[i].StreetBet >= aCurrentBet))
                queue.Clear();
            while (queue.Count > 0 && Live() > 1 && !Closed)
            {
                int index = queue.Dequeue();
                Seat seat = _round[index];
                if (seat.Folded || seat.Chips == 0)
                    continue;
                long toCall = Math.Min(aCurrentBet - seat.StreetBet, seat.Chips);
                int seconds = (int)Level["turntimelimit"];
                _turnIndex = index;
                _turnMessageID++;
                _pending = null;
                var raises = new[] { 1, 2, 4 }.Select(k => toCall + k * aBigBlind).Where(a => a <= seat.Chips).ToList();
                Broadcast("turn", w => new { index, seconds, minbet = toCall, maxbet = seat.Chips, maxfortunebet = 0, raisebets = raises, turnmessageid = _turnMessageID });
                if (seat.Human != null)
                    Pause(seconds * 1000, () => _pending != null || seat.Human == null);
                else
                    Pause(World.StepMs);
                _turnIndex = -1;
                if (seat.Folded || Closed)
                    continue;

                bool outOfTime = seat.Human != null && _pending == null;
                bool fold = false;
                long amount = toCall;
                if (seat.Human == null)
                    amount = _botMode == "iddqd_allin" ? seat.Chips : _botMode == "iddqd_minraise" ? Math.Min(seat.Chips, toCall + aBigBlind) : toCall;
                else if (outOfTime || (string)_pending["cmd"] == "fold")
                    fold = !outOfTime || toCall > 0;
                else
                    amount = Math.Max(toCall, Math.Min((long?)_pending["amount"] ?? 0, seat.Chips));
                if (outOfTime && !fold)
                    amount = 0;

                if (fold)
                {
                    seat.Folded = true;
                    Broadcast("fold", w => new { index, outoftime = outOfTime });
                    continue;
                }
                seat.Chips -= amount;
                seat.StreetBet += amount;
                _pot += amount;
                bool raise = seat.StreetBet > aCurrentBet;
                if (raise)
                {
                    aCurrentBet = seat.StreetBet;
                    queue = new Queue<int>(From(index).Skip(1).Where(i => !_round[i].Folded && _round[i].Chips > 0));
                }
                Broadcast("bet", w => new { index, amount, fortuneitems = new JArray(), raise, outoftime = outOfTime });
                Broadcast("chips", w => new { index, amount = seat.Chips });
            }
            foreach (Seat seat in _round.Values)
                seat.StreetBet = 0;
            Pots();
            return Live() > 1;
        }

        private void Pots()
        {
            object freeSpawn = _spawnItem > 0 ? new { golditem = 0, fortuneitem = _spawnItem } : null;
            Broadcast("pots", w => new { main = new { amount = _pot, freespawn = freeSpawn, potfortuneitems = new JArray() }, side = new JArray() });
        }

        /// <summary>Each seated human's current best hand, by Scoring over the cards dealt so far.</summary>
        private void HandTypes()
        {
            foreach (Session watcher in Watchers.Where(w => w.Seat >= 0 && _round.ContainsKey(w.Seat) && _round[w.Seat].Human == w).ToList())
                watcher.Action("owncurrenthand", new { hand = Score.getTypeAsString(Rate(_round[watcher.Seat]).getType()) });
        }

        private Score Rate(Seat aSeat)
        {
            Card[] board = _board.Concat(Enumerable.Repeat<Card>(null, 5 - _board.Count)).ToArray();
            return Scoring.getScore(board, aSeat.Hand.ToArray());
        }

        /// <summary>showhand of the hands left, winner, chips, wealth, own chips, wait.</summary>
        private void Finish(long aBigBlind)
        {
            List<int> live = _round.Where(p => !p.Value.Folded).Select(p => p.Key).ToList();
            List<int> winners = live;
            int hand = Score.NONE;
            object cards = null;
            if (live.Count > 1)
            {
                foreach (int index in live)
                    Broadcast("showhand", w => new { index, cards = CardsJson(_round[index].Hand) });
                Dictionary<int, Score> scores = live.ToDictionary(i => i, i => Rate(_round[i]));
                List<int> candidates = _botMode == "iddqd_botswin" && live.Any(i => _round[i].Human == null) ? live.Where(i => _round[i].Human == null).ToList() : live;
                long best = candidates.Max(i => scores[i].getScore());
                winners = candidates.Where(i => scores[i].getScore() == best).ToList();
                Score top = scores[winners[0]];
                hand = top.getType();
                cards = new { pokerhand = CardsJson(top.getPokerHandCards()), kickercards = CardsJson(top.getKickerCards()) };
            }
            long pot = _pot;
            long share = pot / winners.Count;
            JArray extraItems = new JArray();
            if (_spawnItem > 0)
                extraItems.Add(new JObject { { "id", _spawnItem }, { "count", 1 } });
            Broadcast("winner", w => new { sidepot = (int?)null, indexes = winners, hand, cards, amount = share, totalamount = pot, rake = 0f, extragold = 0, extraitems = extraItems });
            for (int n = 0; n < winners.Count; n++)
            {
                int index = winners[n];
                Seat seat = _round[index];
                seat.Chips += share + (n == 0 ? pot - share * winners.Count : 0);
                Broadcast("chips", w => new { index, amount = seat.Chips });
                if (seat.Human != null)
                    Reward(seat.Human, pot);
            }
            _spawnItem = 0;
            _potsTotal += pot;
            _pot = 0;
            foreach (int index in Enumerable.Range(0, MaxPlayers).Where(i => Seats[i] != null))
            {
                Seat seat = Seats[index];
                Broadcast("wealth", w => new { index, amount = seat.Chips + (seat.Human != null ? (long)seat.Human.User["chips"] : 0) });
            }
            foreach (Session watcher in Watchers.ToList())
            {
                watcher.OwnChips();
                if (watcher.Seat >= 0)
                    watcher.WealthStatusUpdate();
            }
            Broadcast("wait", w => new { seconds = (int)World.Setting("waitseconds") });
            foreach (int index in Enumerable.Range(0, MaxPlayers).Where(i => Seats[i] != null && Seats[i].Human == null && Seats[i].Chips < aBigBlind))
            {
                Seats[index].Chips = BotBuyIn();
                Broadcast("chips", w => new { index, amount = Seats[index].Chips });
            }
            LobbyChanged();
        }

        /// <summary>A human winner's hand count, and the pot's spawned fortune item.</summary>
        private void Reward(Session aSession, long aPot)
        {
            JObject stats = aSession.User["stats"] as JObject ?? (JObject)(aSession.User["stats"] = new JObject());
            stats["handswon"] = ((int?)stats["handswon"] ?? 0) + 1;
            stats["biggestpotwon"] = Math.Max((long?)stats["biggestpotwon"] ?? 0, aPot);
            if (_spawnItem <= 0)
                return;
            var owned = (JArray)aSession.User["fortuneitems"];
            JObject mine = owned.Children<JObject>().FirstOrDefault(o => (int)o["id"] == _spawnItem);
            if (mine == null)
                owned.Add(new JObject { { "id", _spawnItem }, { "amount", 1 } });
            else
                mine["amount"] = (int)mine["amount"] + 1;
            aSession.Action("ownfortuneitems", new { list = owned });
            aSession.CheckFortuneSets();
        }
        #endregion
    }
}
