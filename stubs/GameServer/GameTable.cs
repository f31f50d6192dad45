// Stand-in for the game server and the IQ HTTP back end: a table with the server's bot seats and its rounds, the winner picked with the project's own Scoring.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using Newtonsoft.Json.Linq;

namespace GameServer {
	internal class Seat {
		public JObject User;
		public Session Human;
		public long Chips, StreetBet, RoundBet;
		public List<Card> Hand;
		public bool Folded;
		public int Wearing, Consuming;
		public int Id => (int)User["id"];
	}

	public class GameTable {
		internal int Id, Location, LevelID, MaxPlayers, Creator, Privacy;
		internal Seat[] Seats;
		internal List<Session> Watchers = new List<Session>();
		internal bool Closed;

		private bool _running;
		private int _roundNo, _dealer = -1, _turnIndex = -1, _turnMessageID, _spawnItem;
		private Dictionary<int, Seat> _round;
		private readonly List<Card> _board = new List<Card>();
		private long _potsTotal;
		private JObject _pending;
		private string _botMode = "call";

		internal GameTable(JObject aTable) {
			Id = (int)aTable["tableid"];
			Location = (int)aTable["location"];
			LevelID = (int)aTable["level"];
			MaxPlayers = (int)aTable["playermaxcount"];
			Creator = (int?)aTable["creatorid"] ?? 0;
			Privacy = (int?)aTable["privacylevel"] ?? 0;
			Seats = new Seat[MaxPlayers];
			foreach (int bot in aTable["bots"].Values<int>())
				SeatBot(World.User(bot), Enumerable.Range(0, MaxPlayers).Select(i => i * 2 % MaxPlayers).First(i => Seats[i] == null));
		}

		internal JObject Level => World.Level(LevelID);
		internal int SeatedCount => Seats.Count(s => s != null);

		internal int FreeSeat() => Array.FindIndex(Seats, s => s == null);

		internal bool Holds(int aUserID) => Seats.Any(s => s != null && s.Id == aUserID) || Watchers.Any(w => w.UserID == aUserID);

		internal bool MayJoin(JObject aUser) => Privacy == 0 || Creator == (int)aUser["id"] || (Privacy == 1 && World.IsFriend(aUser, Creator));

		#region JSON
		internal JObject Json(JObject aViewer) {
			return JObject.FromObject(new {
				tableid = Id, level = LevelID, averagepots = _roundNo > 0 ? _potsTotal / _roundNo : 0, chipleaderchips = Seats.Max(s => s == null ? 0 : s.Chips),
				playercount = SeatedCount, playermaxcount = MaxPlayers, spectatorcount = Watchers.Count(w => w.Seat < 0),
				havefriends = Seats.Any(s => s != null && World.IsFriend(aViewer, s.Id)), creatorid = Creator, privacylevel = Privacy
			});
		}

		/// <summary>The seat Player of the client; a spectator has index -1.</summary>
		private static JObject PlayerJson(JObject aUser, int aIndex, Seat aSeat, bool aOwnUser) {
			return JObject.FromObject(new {
				id = (int)aUser["id"], index = aIndex, chips = aSeat == null ? 0 : aSeat.Chips, name = (string)aUser["first_name"], picture = (string)aUser["picture"],
				wearing = aSeat == null ? (int?)aUser["wearing"] ?? 0 : aSeat.Wearing, consuming = aSeat == null ? 0 : aSeat.Consuming, ownuser = aOwnUser
			});
		}

		internal static JToken CardsJson(IEnumerable<Card> aCards) => aCards == null ? JValue.CreateNull() : new JArray(aCards.Select(CardJson));

		private static JObject CardJson(Card aCard) => new JObject { { "suite", (int)aCard.suite }, { "value", aCard.value } };
		#endregion

		internal void Broadcast(string aCommand, Func<Session, object> aBody) {
			foreach (Session watcher in Watchers.ToList()) {
				object body = aBody(watcher);
				if (body != null)
					watcher.Action(aCommand, body);
			}
		}

		/// <summary>The seat aWatcher plays in this round, or null.</summary>
		private Seat InRound(Session aWatcher) => _round != null && _round.TryGetValue(aWatcher.Seat, out Seat seat) && seat.Human == aWatcher ? seat : null;

		private void LobbyChanged() {
			World.LobbyBroadcast(Location, "tablechange", s => new JObject { { "table", Json(s.User) } });
		}

		#region Joining and seats
		/// <summary>statuschange game, gameinfo, playersandspectators; then a running round's roundrunning and catchup.</summary>
		internal void Join(Session aSession) {
			if (aSession.Table != null)
				aSession.Table.Leave(aSession);
			Watchers.Add(aSession);
			aSession.Table = this;
			aSession.Location = Location;
			JObject level = Level;
			aSession.Action("statuschange", new { newstatus = "game" });
			aSession.Action("gameinfo", new {
				gameid = Id, level = LevelID, maxplayercount = MaxPlayers, bigblind = level["bigblind"], rake = level["rake"], rakemax = level["rakemax"],
				turntimelimit = level["turntimelimit"], playerlocation = Location, tablecreatorid = Creator, tableprivacylevel = Privacy
			});
			aSession.Action("playersandspectators", new {
				list = Enumerable.Range(0, MaxPlayers).Where(i => Seats[i] != null).Select(i => PlayerJson(Seats[i].User, i, Seats[i], Seats[i].Human == aSession))
					.Concat(Watchers.Where(w => w.Seat < 0).Select(w => PlayerJson(w.User, -1, null, w == aSession)))
			});
			Broadcast("spectatorjoin", w => w == aSession ? null : new { user = PlayerJson(aSession.User, -1, null, false) });
			if (_round != null) {
				aSession.Action("roundrunning", new { dealer = _dealer });
				aSession.Action("catchup", new { cardsontable = CardsJson(_board), playing = _round.Select(p => new { index = p.Key, bet = p.Value.StreetBet, betfortunes = new JArray(), fold = p.Value.Folded }) });
			}
			aSession.Action("readyforgame");
			LobbyChanged();
			World.FriendStateChanged(aSession.UserID);
		}

		internal void Leave(Session aSession) {
			int index = aSession.Seat;
			if (index >= 0)
				ReleaseSeat(aSession);
			Watchers.Remove(aSession);
			aSession.Table = null;
			Broadcast("playerpart", w => new { id = aSession.UserID, index });
			LobbyChanged();
			World.FriendStateChanged(aSession.UserID);
		}

		internal void SitDown(Session aSession, int aIndex, long aBuyIn) {
			long stored = (long)aSession.User["chips"], min = (long)Level["minchips"], max = (long)Level["maxchips"];
			aIndex = aIndex < 0 ? FreeSeat() : aIndex;
			aBuyIn = aBuyIn < 0 ? Math.Min(stored, max) : aBuyIn;
			if (stored < min)
				aSession.Action("notenoughchips", new { chipsneeded = min, seconds = 0 });
			else if (aSession.Seat >= 0 || aBuyIn < min || aBuyIn > max || aBuyIn > stored || aIndex < 0 || aIndex >= MaxPlayers || Seats[aIndex] != null) {
				int code = aSession.Seat >= 0 ? 1 : aIndex < 0 || aIndex >= MaxPlayers || Seats[aIndex] != null ? 3 : 2;
				aSession.Action("sitdownfailed", new { code, reason = code == 1 ? "You are already seated." : code == 3 ? "That seat is not free." : "You can't sit down with that buy-in." });
			} else {
				Seats[aIndex] = new Seat { User = aSession.User, Human = aSession, Chips = aBuyIn, Wearing = (int?)aSession.User["wearing"] ?? 0 };
				World.Add(aSession.User, "chips", -aBuyIn);
				aSession.Seat = aIndex;
				aSession.Action("sitdownsuccess", new { index = aIndex, chips = aBuyIn });
				Broadcast("usersitdown", w => w == aSession ? null : new { playerid = aSession.UserID, index = aIndex, chips = aBuyIn });
				aSession.OwnChips();
				LobbyChanged();
				Kick();
			}
		}

		internal void StandUp(Session aSession) {
			int index = aSession.Seat;
			if (index < 0)
				return;
			ReleaseSeat(aSession);
			aSession.Action("youstandup");
			Broadcast("playerstandup", w => w == aSession ? null : new { index });
			aSession.OwnChips();
			LobbyChanged();
		}

		/// <summary>A player leaving the seat folds a hand still in play and takes the chips back to storage.</summary>
		private void ReleaseSeat(Session aSession) {
			int index = aSession.Seat;
			Seat seat = Seats[index];
			if (_round != null && _round.ContainsValue(seat) && !seat.Folded) {
				seat.Folded = true;
				Broadcast("fold", w => new { index, outoftime = false });
			}
			World.Add(aSession.User, "chips", seat.Chips);
			seat.Human = null;
			Seats[index] = null;
			aSession.Seat = -1;
			Monitor.PulseAll(World.Sync);
		}

		private void SeatBot(JObject aBot, int aIndex) {
			Seats[aIndex] = new Seat { User = aBot, Chips = (long)Level["maxchips"] / 2, Wearing = (int?)aBot["wearing"] ?? 0 };
		}

		internal void WearOrConsume(Session aSession, string aCommand, int aItemID) {
			if (aCommand == "wear")
				aSession.User["wearing"] = aItemID;
			if (aSession.Seat >= 0 && aCommand == "wear")
				Seats[aSession.Seat].Wearing = aItemID;
			else if (aSession.Seat >= 0)
				Seats[aSession.Seat].Consuming = aItemID;
			Broadcast("player" + aCommand, w => new { userid = aSession.UserID, playerindex = aSession.Seat, itemid = aItemID });
		}

		/// <summary>A bet or fold of the seat whose turn it is; false when it is not its turn. A negative bet is refused and the turn goes on.</summary>
		internal bool Act(Session aSession, string aCommand, JObject aData) {
			int turnMessage = (int?)aData["turnmessageid"] ?? 0;
			if (_turnIndex < 0 || aSession.Seat != _turnIndex || (turnMessage > 0 && turnMessage != _turnMessageID))
				return false;
			if (aCommand == "bet" && ((long?)aData["amount"] ?? 0) < 0) {
				aSession.Action("invalidplayturn", new { message = "A bet can't be negative." });
				return true;
			}
			_pending = aData;
			_pending["cmd"] = aCommand;
			Monitor.PulseAll(World.Sync);
			return true;
		}

		/// <summary>iddqd_fill seats more bots, iddqd_fortunes spawns an item in the pot; others set how bots bet (iddqd_reset and any other word: they call).</summary>
		internal void DevCommand(string aCommand) {
			if (aCommand == "iddqd_fill") {
				foreach (JObject bot in World.Users.Where(u => u["bot"] != null && !Holds((int)u["id"])).ToList()) {
					int index = FreeSeat();
					if (index < 0)
						break;
					SeatBot(bot, index);
					Broadcast("spectatorjoin", w => new { user = PlayerJson(bot, -1, null, false) });
					Broadcast("usersitdown", w => new { playerid = (int)bot["id"], index, chips = Seats[index].Chips });
				}
				Kick();
			} else if (aCommand == "iddqd_fortunes") {
				_spawnItem = (int)World.Data["fortuneitems"][0]["id"];
				Broadcast("mainpotfreeitemspawn", w => new { });
			} else
				_botMode = aCommand;
		}
		#endregion

		#region Rounds
		private void Kick() {
			if (_running || !CanPlay())
				return;
			_running = true;
			new Thread(Loop) { IsBackground = true, Name = "table " + Id }.Start();
		}

		/// <summary>Rounds follow each other while a human and another player have chips in their seats.</summary>
		private bool CanPlay() => !Closed && Seats.Count(s => s != null && s.Chips > 0) >= 2 && Seats.Any(s => s != null && s.Human != null && s.Chips > 0);

		private void Loop() {
			lock (World.Sync) {
				try {
					while (CanPlay()) {
						PlayRound();
						Pause((int)World.Setting("waitseconds") * 1000);
						Rebuy();
					}
				} catch (Exception ex) {
					World.Log("table " + Id + ": " + ex);
				} finally {
					_running = false;
					_round = null;
				}
			}
		}

		/// <summary>Waits with the lock released, so clients' commands go on meanwhile.</summary>
		private void Pause(int aMilliseconds, Func<bool> aDone = null) {
			long end = Environment.TickCount64 + aMilliseconds, left;
			while (!Closed && (aDone == null || !aDone()) && (left = end - Environment.TickCount64) > 0)
				Monitor.Wait(World.Sync, (int)left);
		}

		/// <summary>A seated human left without chips gets notenoughchips and the level's turn time to add chips, then stands up.</summary>
		private void Rebuy() {
			List<Seat> busted = Seats.Where(s => s != null && s.Human != null && s.Chips == 0).ToList();
			int seconds = (int)Level["turntimelimit"];
			foreach (Seat seat in busted)
				seat.Human.Action("notenoughchips", new { chipsneeded = (long)Level["minchips"], seconds });
			Pause(busted.Count > 0 ? seconds * 1000 : 0, () => busted.All(s => s.Human == null || s.Chips > 0));
			foreach (Seat seat in busted.Where(s => s.Human != null && s.Chips == 0))
				StandUp(seat.Human);
		}

		private static int Next(List<int> aOrder, int aIndex) => aOrder.FirstOrDefault(i => i > aIndex, aOrder[0]);

		/// <summary>The seats still to act, in order from aFirst.</summary>
		private List<int> From(int aFirst) {
			List<int> order = _round.Keys.ToList();
			int start = order.IndexOf(aFirst);
			return order.Skip(start).Concat(order.Take(start)).Where(i => !_round[i].Folded && _round[i].Chips > 0).ToList();
		}

		private int Live() => _round.Values.Count(s => !s.Folded);

		/// <summary>roundstart, payblinds, dealhands, owncurrenthand, the streets with their deals and pots, then the winners and wait.</summary>
		private void PlayRound() {
			long bigBlind = (long)Level["bigblind"];
			List<int> order = Enumerable.Range(0, MaxPlayers).Where(i => Seats[i] != null && Seats[i].Chips > 0).ToList();
			_round = order.ToDictionary(i => i, i => Seats[i]);
			foreach (Seat seat in _round.Values) {
				seat.Folded = false;
				seat.StreetBet = seat.RoundBet = 0;
			}
			_dealer = Next(order, _dealer);
			_board.Clear();
			_roundNo++;
			Broadcast("roundstart", w => new { roundid = Id + "-" + _roundNo, dealer = _dealer });
			int small = order.Count == 2 ? _dealer : Next(order, _dealer), big = Next(order, small);
			var blinds = new JArray(Blind(small, bigBlind / 2, false), Blind(big, bigBlind, true));
			Broadcast("payblinds", w => new { list = blinds });
			foreach (int index in new[] { small, big })
				Broadcast("chips", w => new { index, amount = _round[index].Chips });

			var random = new Random();
			var deck = new Stack<Card>(Enumerable.Range(0, 52).Select(n => new Card { suite = (Card.Suites)(n / 13), value = n % 13 + 1 }).OrderBy(c => random.Next()));
			foreach (Seat seat in _round.Values)
				seat.Hand = new List<Card> { deck.Pop(), deck.Pop() };
			// A player without cards (a spectator) gets none: null.
			foreach (Session watcher in Watchers.ToList())
				watcher.Action("dealhands", new { toplayers = order, owncards = CardsJson(InRound(watcher)?.Hand) });
			HandTypes();
			bool more = Street(Next(order, big), bigBlind, bigBlind);
			foreach (string deal in new[] { "dealflop", "dealturn", "dealriver" }) {
				if (!more || Closed)
					break;
				List<Card> cards = Enumerable.Range(0, deal == "dealflop" ? 3 : 1).Select(n => deck.Pop()).ToList();
				_board.AddRange(cards);
				Broadcast(deal, w => deal == "dealflop" ? new { cards = CardsJson(cards) } : (object)new { card = CardJson(cards[0]) });
				HandTypes();
				Pause(World.Step);
				more = Street(Next(order, _dealer), 0, bigBlind);
			}
			if (!Closed)
				Finish(bigBlind);
			_round = null;
		}

		private JObject Blind(int aIndex, long aAmount, bool aBig) {
			Seat seat = _round[aIndex];
			long amount = Math.Min(aAmount, seat.Chips);
			seat.Chips -= amount;
			seat.StreetBet = seat.RoundBet = amount;
			return JObject.FromObject(new { index = aIndex, big = aBig, amount, firstround = false });
		}

		/// <summary>One betting round: turn, then the bet or fold echo and chips; false when one hand is left.</summary>
		private bool Street(int aFirst, long aCurrentBet, long aBigBlind) {
			var queue = new Queue<int>(From(aFirst));
			var minRaisers = new HashSet<int>();
			if (queue.Count < 2 && queue.All(i => _round[i].StreetBet >= aCurrentBet))
				queue.Clear();
			while (queue.Count > 0 && Live() > 1 && !Closed) {
				int index = queue.Dequeue(), seconds = (int)Level["turntimelimit"];
				Seat seat = _round[index];
				long toCall = Math.Min(aCurrentBet - seat.StreetBet, seat.Chips);
				_turnIndex = index;
				_turnMessageID++;
				_pending = null;
				var raises = new[] { 1, 2, 4 }.Select(k => toCall + k * aBigBlind).Where(a => a <= seat.Chips).ToList();
				Broadcast("turn", w => new { index, seconds, minbet = toCall, maxbet = seat.Chips, maxfortunebet = 0, raisebets = raises, turnmessageid = _turnMessageID });
				Pause(seat.Human != null ? seconds * 1000 : World.Step, () => seat.Folded || (seat.Human != null && _pending != null));
				_turnIndex = -1;
				if (seat.Folded || Closed)
					continue;
				// Bots check or call (or what a developer command asks, a min-raise once a betting round); a human out of time checks or folds.
				bool outOfTime = seat.Human != null && _pending == null;
				long amount = toCall;
				if (seat.Human == null)
					amount = _botMode == "iddqd_allin" ? seat.Chips : _botMode == "iddqd_minraise" && minRaisers.Add(index) ? Math.Min(seat.Chips, toCall + aBigBlind) : toCall;
				else if (outOfTime || (string)_pending["cmd"] == "fold")
					amount = outOfTime && toCall == 0 ? 0 : -1;
				else
					amount = Math.Max(toCall, Math.Min((long?)_pending["amount"] ?? 0, seat.Chips));
				if (amount < 0) {
					seat.Folded = true;
					Broadcast("fold", w => new { index, outoftime = outOfTime });
					continue;
				}
				seat.Chips -= amount;
				seat.StreetBet += amount;
				seat.RoundBet += amount;
				bool raise = seat.StreetBet > aCurrentBet;
				if (raise) {
					aCurrentBet = seat.StreetBet;
					queue = new Queue<int>(From(index).Where(i => i != index));
				}
				Broadcast("bet", w => new { index, amount, fortuneitems = new JArray(), raise, outoftime = outOfTime });
				Broadcast("chips", w => new { index, amount = seat.Chips });
			}
			// The part of the highest bet that no other seat matched goes back to its seat.
			int top = _round.Keys.OrderByDescending(i => _round[i].StreetBet).First();
			long uncalled = _round[top].StreetBet - _round.Where(p => p.Key != top).Max(p => p.Value.StreetBet);
			if (uncalled > 0) {
				_round[top].Chips += uncalled;
				_round[top].RoundBet -= uncalled;
				Broadcast("chips", w => new { index = top, amount = _round[top].Chips });
			}
			foreach (Seat seat in _round.Values)
				seat.StreetBet = 0;
			Pots();
			return Live() > 1;
		}

		/// <summary>The main pot, then the side pots: a layer of the bets up to each all-in hand's total, for the hands in play that reach it (a hand not all-in reaches all).</summary>
		private List<(long Amount, List<int> Indexes)> PotLayers() {
			var layers = new List<(long Amount, List<int> Indexes)>();
			long below = 0;
			foreach (long level in _round.Values.Where(s => !s.Folded && s.Chips == 0).Select(s => s.RoundBet).Append(_round.Values.Max(s => s.RoundBet)).Distinct().OrderBy(l => l)) {
				long amount = _round.Values.Sum(s => Math.Min(s.RoundBet, level) - Math.Min(s.RoundBet, below));
				List<int> indexes = _round.Keys.Where(i => !_round[i].Folded && (_round[i].Chips > 0 || _round[i].RoundBet >= level)).ToList();
				// Folded bets above every hand still in play stay in the layer below.
				if (indexes.Count == 0 && layers.Count > 0)
					layers[layers.Count - 1] = (layers[layers.Count - 1].Amount + amount, layers[layers.Count - 1].Indexes);
				else if (amount > 0)
					layers.Add((amount, indexes));
				below = level;
			}
			return layers;
		}

		private void Pots() {
			object freeSpawn = _spawnItem > 0 ? new { golditem = 0, fortuneitem = _spawnItem } : null;
			List<(long Amount, List<int> Indexes)> layers = PotLayers();
			Broadcast("pots", w => new {
				main = new { amount = layers.Count > 0 ? layers[0].Amount : 0, freespawn = freeSpawn, potfortuneitems = new JArray() },
				side = layers.Skip(1).Select(l => new { indexes = l.Indexes, amount = l.Amount })
			});
		}

		/// <summary>Each seated human's best hand so far, by Scoring.</summary>
		private void HandTypes() {
			foreach (Session watcher in Watchers.Where(w => InRound(w) != null).ToList())
				watcher.Action("owncurrenthand", new { hand = Score.getTypeAsString(Rate(InRound(watcher)).getType()) });
		}

		private Score Rate(Seat aSeat) => Scoring.getScore(_board.Concat(Enumerable.Repeat<Card>(null, 5 - _board.Count)).ToArray(), aSeat.Hand.ToArray());

		/// <summary>The stats a seat's user has from the rounds played (anyuserstats).</summary>
		private static JObject Stats(Seat aSeat) => (JObject)(aSeat.User["stats"] ?? (aSeat.User["stats"] = new JObject()));

		/// <summary>The best of a pot's hands (in the bots-win mode the bots' among them, where there are); all of them when no hand was shown.</summary>
		private List<int> Winners(List<int> aIndexes, Dictionary<int, Score> aScores) {
			List<int> winners = aIndexes.ToList();
			if (aScores.Count > 0) {
				if (_botMode == "iddqd_botswin" && winners.Any(i => _round[i].Human == null))
					winners.RemoveAll(i => _round[i].Human != null);
				long best = winners.Max(i => aScores[i].getScore());
				winners.RemoveAll(i => aScores[i].getScore() < best);
			}
			return winners;
		}

		/// <summary>showhand of the hands left, a winner a pot, chips, wealth, own chips, iqroundend and scores, wait; bots out of chips buy in again; the seats' stats.</summary>
		private void Finish(long aBigBlind) {
			List<int> live = _round.Keys.Where(i => !_round[i].Folded).ToList();
			var scores = new Dictionary<int, Score>();
			if (live.Count > 1) {
				foreach (int index in live)
					Broadcast("showhand", w => new { index, cards = CardsJson(_round[index].Hand) });
				scores = live.ToDictionary(i => i, i => Rate(_round[i]));
				foreach (int index in scores.Keys.Where(i => scores[i].getScore() > ((long?)Stats(_round[i])["besthand"]?["score"] ?? 0)))
					Stats(_round[index])["besthand"] = JObject.FromObject(new {
						hand = scores[index].getType(), cards = CardsJson(scores[index].getPokerHandCards().Concat(scores[index].getKickerCards() ?? new Card[0])), score = scores[index].getScore()
					});
			}
			// Each pot, the main one first, to its best hands among those that reach it.
			List<(long Amount, List<int> Indexes)> layers = PotLayers();
			List<List<int>> winnersOf = layers.Select(l => Winners(l.Indexes, scores)).ToList();
			// The seated humans' round challenges advance before the winners come, whose reveal shows their progress.
			foreach (int index in _round.Keys.Where(i => _round[i].Human != null))
				Session.Advance(_round[index].User, (key, param) => key == "play_round" || (key == "win_round" && winnersOf.Any(w => w.Contains(index))));
			var won = new Dictionary<int, long>();
			var extraItems = new JArray(_spawnItem > 0 ? new[] { new JObject { { "id", _spawnItem }, { "count", 1 } } } : new JObject[0]);
			for (int layer = 0; layer < layers.Count; layer++) {
				List<int> winners = winnersOf[layer];
				int hand = Score.NONE;
				object cards = null;
				if (scores.Count > 0) {
					Score top = scores[winners[0]];
					hand = top.getType();
					cards = new { pokerhand = CardsJson(top.getPokerHandCards()), kickercards = CardsJson(top.getKickerCards()) };
				}
				long pot = layers[layer].Amount, share = pot / winners.Count;
				Broadcast("winner", w => new {
					sidepot = layer == 0 ? (int?)null : layer - 1, indexes = winners, hand, cards, amount = share, totalamount = pot, rake = 0f, extragold = 0, extraitems = layer == 0 ? extraItems : new JArray()
				});
				foreach (int index in winners.Where(i => layer == 0 && _spawnItem > 0 && _round[i].Human != null))
					_round[index].Human.GiveFortuneItem(_spawnItem, 1);
				foreach (int index in winners)
					won[index] = (won.TryGetValue(index, out long before) ? before : 0) + (index == winners[0] ? pot - share * (winners.Count - 1) : share);
			}
			foreach (Seat seat in _round.Values)
				Stats(seat)["handsplayed"] = ((int?)Stats(seat)["handsplayed"] ?? 0) + 1;
			foreach (int index in won.Keys) {
				Seat seat = _round[index];
				seat.Chips += won[index];
				Stats(seat)["handswon"] = ((int?)Stats(seat)["handswon"] ?? 0) + 1;
				Stats(seat)["biggestpotwon"] = Math.Max((long?)Stats(seat)["biggestpotwon"] ?? 0, won[index]);
				Broadcast("chips", w => new { index, amount = seat.Chips });
			}
			_spawnItem = 0;
			_potsTotal += layers.Sum(l => l.Amount);
			foreach (int index in Enumerable.Range(0, MaxPlayers).Where(i => Seats[i] != null))
				Broadcast("wealth", w => new { index, amount = World.Wealth(Seats[index].User) });
			// The round's end: each seat's IQ user is asked again, and the four score lists come after.
			foreach (Session watcher in Watchers.ToList()) {
				watcher.OwnChips();
				if (watcher.Seat >= 0)
					watcher.WealthStatusUpdate();
				watcher.Action("iqroundend");
				watcher.PushIq("scores", IqBackEnd.Reply(watcher.User, "scores", null, watcher));
			}
			Broadcast("wait", w => new { seconds = World.Setting("waitseconds") });
			foreach (int index in Enumerable.Range(0, MaxPlayers).Where(i => Seats[i] != null && Seats[i].Human == null && Seats[i].Chips < aBigBlind)) {
				Seats[index].Chips = (long)Level["maxchips"] / 2;
				Broadcast("chips", w => new { index, amount = Seats[index].Chips });
			}
			LobbyChanged();
		}
		#endregion
	}
}
