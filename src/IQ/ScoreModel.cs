/*
 * Holds leaderboard lists for friends, city, country and world, each kept twice: a ranked list and
 * a top list, chosen by the aRelatedToRank flag. Separate hall-of-fame lists are kept for city,
 * country and world. Set methods replace a list, work out the own user's 1-based position before
 * and after through playersModel, raise OwnPositionChangedEvent when it moved, and then raise
 * ChangedEvent. Get methods return the live list for a limit of 0, a new trimmed copy for a
 * positive limit, and throw for a negative one. Royal status is read from the ranked city, country
 * and world lists.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace IQ {
	public class ScoreModel : Model {
		public enum RoyalStatus { None, King, Queen }

		/// <summary>
		/// Values are explicit. The HOF and TABLE members have no position lookup and get null from
		/// GetOwnPositionOnList.
		/// </summary>
		public enum ScoreType {
			FRIEND = 0,
			CITY = 1,
			COUNTRY = 2,
			WORLD = 3,
			CITYHOF = 4,
			COUNTRYHOF = 5,
			WORLDHOF = 6,
			TABLE = 7,
		};

		public delegate void ChangedDelegate (ScoreType aType, bool aRelatedToRank);
		public delegate void ChangedKeyDelegate (string changedKey);
		public event ChangedDelegate ChangedEvent;

		/// <summary>
		/// Only stored and read back through PreviousTeamScore; Reset sets it to 0.
		/// </summary>
		private int previousTeamscore = 0;
		/// <summary>
		/// Public and directly writable. Through SetBestScoreThisWeek it only rises, so it holds
		/// the highest value passed since the last Reset.
		/// </summary>
		public int bestScoreThisWeek = 0;

		/// <summary>
		/// Sums Score over the top friend list, not the ranked one, into a long, and is 0 with no
		/// entries. Example: entries scoring 120 and 80 give 200. SetFriendScores has already moved
		/// players with Score 0 or less out of that list.
		/// </summary>
		public long TeamScore
		{
			get 
			{ 
				long score = 0;
				if(topFriendScores != null)
				{
					foreach (Player player in topFriendScores) {
						score += player.Score;
					}
				}

				return score;
			}
		}

		public int PreviousTeamScore {
			get { return previousTeamscore; }
			set { previousTeamscore = value; }
		}

		/// <summary>
		/// Ranked lists, filled when a setter runs with aRelatedToRank true.
		/// </summary>
		private IList<Player> friendScores = new List<Player>();
		private IList<Player> inactiveFriendScores = new List<Player>();
		private IList<Player> cityScores = new List<Player>();
		private IList<Player> countryScores = new List<Player>();
		private IList<Player> worldScores = new List<Player>();

		/// <summary>
		/// Top lists, filled when aRelatedToRank is false. topFriendScores also backs TeamScore and
		/// the friend hall of fame.
		/// </summary>
		private IList<Player> topFriendScores = new List<Player>();
		private IList<Player> topCityScores = new List<Player>();
		private IList<Player> topCountryScores = new List<Player>();
		private IList<Player> topWorldScores = new List<Player>();

		//HOFScores
		private IList<Player> cityHOFScores = new List<Player>();
		private IList<Player> countryHOFScores = new List<Player>();
		private IList<Player> worldHOFScores = new List<Player>();

		public ScoreModel (IQFront aIQ) : base (aIQ) { }

		/// <summary>
		/// The old or new position is null when the own user was or is absent from the list, so
		/// entering or leaving a list counts as a change.
		/// </summary>
		public event OwnPositionChangedDelegate OwnPositionChangedEvent;
		public delegate void OwnPositionChangedDelegate (ScoreType aType, int? aOldPosition, int? aNewPosition);

		// Friends
		public IList<Player> GetFriendScores (int aLimit = 0, bool aRelatedToRank = true) {
			// A limit of 0 returns the stored list itself: the caller sees a later Reset empty it,
			// but not a later Set replace it. A positive limit gives an independent copy of the
			// first entries.
			if (aLimit == 0)
				return aRelatedToRank ? friendScores : topFriendScores;
			if (aLimit > 0)
				return aRelatedToRank ? friendScores.Take (aLimit).ToList () : topFriendScores.Take (aLimit).ToList ();
			throw new Exception ("Trying to get list with negative index");
		}
		public IList<Player> GetInactiveFriendScores (int aLimit = 0) {
			if (aLimit == 0)
				return inactiveFriendScores;
			if (aLimit > 0)
				return inactiveFriendScores.Take (aLimit).ToList ();
			throw new Exception ("Trying to get list with negative index");
		}

		// City
		public IList<Player> GetCityScores (int aLimit = 0, bool aRelatedToRank = true) {
			if (aLimit == 0)
				return aRelatedToRank ? cityScores : topCityScores;
			if (aLimit > 0)
				return aRelatedToRank ? cityScores.Take (aLimit).ToList () : topCityScores.Take (aLimit).ToList ();
			throw new Exception ("Trying to get list with negative index");
		}
		public IList<Player> GetCountryScores (int aLimit = 0, bool aRelatedToRank = true) {
			if (aLimit == 0)
				return aRelatedToRank ? countryScores : topCountryScores;
			if (aLimit > 0)
				return aRelatedToRank ? countryScores.Take (aLimit).ToList () : topCountryScores.Take (aLimit).ToList ();
			throw new Exception ("Trying to get list with negative index");
		}
		/// <summary>
		/// Counts only the ranked world list.
		/// </summary>
		public int getWorldScoresListLength(){
			if(worldScores != null){
				return worldScores.Count;
			}
			else{
				return 0;
			}
		}
		public IList<Player> GetWorldScores (int aLimit = 0, bool aRelatedToRank = true) {
			if (aLimit == 0)
				return aRelatedToRank ? worldScores : topWorldScores;
			if (aLimit > 0)
				return aRelatedToRank ? worldScores.Take (aLimit).ToList () : topWorldScores.Take (aLimit).ToList ();
			throw new Exception ("Trying to get list with negative index");
		}

		//HOF
		public IList<Player> GetFriendHOFScores (int aLimit = 0) {
			// Unlike the other hall-of-fame getters, 0 returns topFriendScores in its stored
			// order, while a positive limit sorts by alltimescore first. The two paths can
			// therefore order entries differently.
			if (aLimit == 0)
				return topFriendScores;
			if (aLimit > 0)
				return topFriendScores.OrderByDescending (x => x.alltimescore).Take (aLimit).ToList ();
			throw new Exception ("Trying to get list with negative index");
		}
		public IList<Player> GetCityHOFScores (int aLimit = 0) {
			// The setter already sorted by firstPositionCount_city, and LINQ ordering is stable,
			// so the positive-limit path keeps that order and only trims.
			if (aLimit == 0)
				return cityHOFScores;
			if (aLimit > 0)
				return cityHOFScores.OrderByDescending (x => x.firstPositionCount_city).Take (aLimit).ToList ();
			throw new Exception ("Trying to get list with negative index");
		}
		public IList<Player> GetCountryHOFScores (int aLimit = 0) {
			if (aLimit == 0)
				return countryHOFScores;
			if (aLimit > 0)
				return countryHOFScores.OrderByDescending (x => x.firstPositionCount_country).Take (aLimit).ToList ();
			throw new Exception ("Trying to get list with negative index");
		}
		public IList<Player> GetWorldHOFScores (int aLimit = 0) {
			if (aLimit == 0)
				return worldHOFScores;
			if (aLimit > 0)
				return worldHOFScores.OrderByDescending (x => x.firstPositionCount_world).Take (aLimit).ToList ();
			throw new Exception ("Trying to get list with negative index");
		}


		/// <summary>
		/// Friend lists keep the incoming order and are not sorted here, unlike the city, country
		/// and world setters.
		/// </summary>
		public void SetFriendScores (IList<Player> aScores, bool aRelatedToRank) {
			var oldPosition = GetOwnPositionOnList (aRelatedToRank ? friendScores : topFriendScores);

			var newList = new List<Player>();

			// Rebuilt on every call whichever list is targeted, so it reflects only the latest
			// friend batch.
			inactiveFriendScores = new List<Player>();

			foreach (var score in aScores) {
				// Example: scores 50, 0, 12 give a new list of 50 and 12 and an inactive list
				// holding the 0 entry.
				if (score.Score > 0)
					newList.Add(score);
				else
					inactiveFriendScores.Add(score);
			}

			if (aRelatedToRank)
				friendScores = newList;
			else
				topFriendScores = newList;
			

			var newPosition = GetOwnPositionOnList (aRelatedToRank ? friendScores : topFriendScores);

			// Position is measured before and after the swap so that only a real move fires the
			// position event, which comes before ChangedEvent.
			if (oldPosition != newPosition && OwnPositionChangedEvent != null)
				OwnPositionChangedEvent (ScoreType.FRIEND, oldPosition, newPosition);
			if (ChangedEvent != null)
				ChangedEvent (ScoreType.FRIEND, aRelatedToRank);
		}

		public void SetCityScores (IList<Player> aScores, bool aRelatedToRank) {
			var oldGlobalPosition = GetOwnPositionOnList (aRelatedToRank ? cityScores : topCityScores);
			// Sorted by Score from high to low. Ties keep the incoming order because LINQ ordering
			// is stable.
			if (aRelatedToRank)
				cityScores = aScores.OrderByDescending (x => x.Score).ToList ();
			else    
				topCityScores = aScores.OrderByDescending (x => x.Score).ToList ();
			var newGlobalPosition = GetOwnPositionOnList (aRelatedToRank ? cityScores : topCityScores);

			if (oldGlobalPosition != newGlobalPosition)
				if (OwnPositionChangedEvent != null)
					OwnPositionChangedEvent (ScoreType.CITY, oldGlobalPosition, newGlobalPosition);
			if (ChangedEvent != null)
				ChangedEvent (ScoreType.CITY, aRelatedToRank);
		}

		public void SetCountryScores (IList<Player> aScores, bool aRelatedToRank) {
			var oldGlobalPosition = GetOwnPositionOnList (aRelatedToRank ? countryScores : topCountryScores);
			if (aRelatedToRank)
				countryScores = aScores.OrderByDescending (x => x.Score).ToList ();
			else
				topCountryScores = aScores.OrderByDescending (x => x.Score).ToList ();
			var newGlobalPosition = GetOwnPositionOnList (aRelatedToRank ? countryScores : topCountryScores);

			if (oldGlobalPosition != newGlobalPosition)
				if (OwnPositionChangedEvent != null)
					OwnPositionChangedEvent (ScoreType.COUNTRY, oldGlobalPosition, newGlobalPosition);

			if (ChangedEvent != null)
				ChangedEvent (ScoreType.COUNTRY, aRelatedToRank);
		}

		public void SetWorldScores (IList<Player> aScores, bool aRelatedToRank) {
			var oldGlobalPosition = GetOwnPositionOnList (aRelatedToRank ? worldScores : topWorldScores);
			if (aRelatedToRank)
				worldScores = aScores.OrderByDescending (x => x.Score).ToList ();
			else
				topWorldScores = aScores.OrderByDescending (x => x.Score).ToList ();
			var newGlobalPosition = GetOwnPositionOnList (aRelatedToRank ? worldScores : topWorldScores);

			if (oldGlobalPosition != newGlobalPosition)
				if (OwnPositionChangedEvent != null)
					OwnPositionChangedEvent (ScoreType.WORLD, oldGlobalPosition, newGlobalPosition);

			if (ChangedEvent != null)
				ChangedEvent (ScoreType.WORLD, aRelatedToRank);
		}

		/// <summary>
		/// Hall-of-fame setters raise ChangedEvent with aRelatedToRank false and never raise
		/// OwnPositionChangedEvent.
		/// </summary>
		public void SetCityHOFScores (IList<Player> aScores) {
			cityHOFScores = aScores.OrderByDescending (x => x.firstPositionCount_city).ToList ();

			if (ChangedEvent != null)
				ChangedEvent (ScoreType.CITYHOF, false);

		}
		public void SetCountryHOFScores (IList<Player> aScores) {
			countryHOFScores = aScores.OrderByDescending (x => x.firstPositionCount_country).ToList ();

			if (ChangedEvent != null)
				ChangedEvent (ScoreType.COUNTRYHOF, false);
		}
		public void SetWorldHOFScores (IList<Player> aScores) {
			worldHOFScores = aScores.OrderByDescending (x => x.firstPositionCount_world).ToList ();

			if (ChangedEvent != null)
				ChangedEvent (ScoreType.WORLDHOF, false);
		}

		/// <summary>
		/// The FRIEND case ignores aRelatedToRank and ranks against playersModel.Buddies rather
		/// than friendScores. The city, country and world cases look up the stored list.
		/// </summary>
		public int? GetOwnPositionOnList (ScoreType aScoreType, bool aRelatedToRank) {
			switch (aScoreType) {
				case ScoreType.FRIEND:
					// Counts the friends scoring at least the own user, plus one; if none scores
					// lower, the own user is placed after all friends.
					var sortedBuddies = IQ.playersModel.Buddies.OrderByDescending (k => k.score).ToList ();
					// Example: buddies scoring 90, 70, 50 with an own score of 70 put the first
					// lower buddy at index 2, giving position 3. With an own score of 10, no buddy
					// is lower, so the -1 index maps to 3 + 1 = 4.
					int buddyIndex = sortedBuddies.IndexOf (sortedBuddies.FirstOrDefault (user => user.score < IQ.playersModel.GetOwnUser ().Score));
					return (buddyIndex < 0 ? sortedBuddies.Count : buddyIndex) + 1;
				case ScoreType.CITY:
					return GetOwnPositionOnList (aRelatedToRank ? cityScores : topCityScores);
				case ScoreType.COUNTRY:
					return GetOwnPositionOnList (aRelatedToRank ? countryScores : topCountryScores);
				case ScoreType.WORLD:
					return GetOwnPositionOnList (aRelatedToRank ? worldScores : topWorldScores);
				default:
					return null;
			}
		}
		/// <summary>
		/// Matches by id against the own user and returns a 1-based index. Returns null when the
		/// own user, the list or a match is missing.
		/// </summary>
		private int? GetOwnPositionOnList (IList<Player> aScores) {
			int? position = null;
			Player me = IQ.playersModel.GetOwnUser ();

			if (me != null && aScores != null) {
				// Scans from the end, so if the id occurs more than once, the last occurrence sets
				// the position. Example: a match at index 3 returns 4.
				for (int i = aScores.Count - 1; i >= 0; i--) {
					if (aScores[i].id == me.id) {
						position = i + 1;
						break;
					}
				}
			}

			return position;
		}

		/// <summary>
		/// King is checked before queen. Players are compared with ==, not by id as in
		/// GetOwnPositionOnList.
		/// </summary>
		public RoyalStatus GetRoyalStatus(Player aPlayer, IList<Player> aList) {
			Player king, queen;

			GetKingAndQueen(aList, out king, out queen);

			if (king != null && king == aPlayer) {
				return RoyalStatus.King;
			}

			if (queen != null && queen == aPlayer) {
				return RoyalStatus.Queen;
			}

			return RoyalStatus.None;
		}

		/// <summary>
		/// Checks the ranked city, country and world lists in that order and returns the first
		/// status found, so a city title hides any country or world one.
		/// </summary>
		public RoyalStatus GetRoyalStatus(Player aPlayer) {
			var status = GetRoyalStatus(aPlayer, cityScores);
			if (status != RoyalStatus.None) {
				return status;
			}

			status = GetRoyalStatus(aPlayer, countryScores);
			if (status != RoyalStatus.None) {
				return status;
			}

			status = GetRoyalStatus(aPlayer, worldScores);
			if (status != RoyalStatus.None) {
				return status;
			}

			return RoyalStatus.None;
		}

		public bool IsKingOrQueen(Player aPlayer) {
			return GetRoyalStatus(aPlayer) != RoyalStatus.None;
		}

		public bool IsKingOrQueen(Player aPlayer, IList<Player> aList) {
			return GetRoyalStatus(aPlayer, aList) != RoyalStatus.None;
		}

		/// <summary>
		/// Always two entries, king then queen, and either may be null.
		/// </summary>
		public IList<Player> GetKingAndQueen(IList<Player> aList) {
			Player king, queen;
			GetKingAndQueen(aList, out king, out queen);
			return new List<Player> { king, queen };
		}

		/// <summary>
		/// Walks the list from the front, so on lists sorted by the city, country or world setters,
		/// king and queen are the highest-placed male and female. Stops once both are found.
		/// </summary>
		public void GetKingAndQueen(IList<Player> aList, out Player king, out Player queen) {
			king = null;
			queen = null;

			for (int i = 0; i < aList.Count; i++) {
				var player = aList[i];
				// Gender must equal these strings exactly; any other value is skipped.
				if (player.gender == "male" && king == null) {
					king = player;
				} else if (player.gender == "female" && queen == null) {
					queen = player;
				}
				if (king != null && queen != null) {
					break;
				}
			}
		}

		public void SetBestScoreThisWeek(int aScore) {
			if (aScore > bestScoreThisWeek) {
				bestScoreThisWeek = aScore;
			}
		}

		/// <summary>
		/// Lists are cleared in place rather than replaced, so references handed out by limit-0
		/// getters empty too. No event is raised.
		/// </summary>
		public override void Reset () {
			previousTeamscore = 0;
			bestScoreThisWeek = 0;
			if (friendScores != null)
				friendScores.Clear ();
			if (inactiveFriendScores != null)
				inactiveFriendScores.Clear ();
			if (cityScores != null)
				cityScores.Clear ();
			if (countryScores != null)
				countryScores.Clear ();
			if (worldScores != null)
				worldScores.Clear ();
			if (topFriendScores != null)
				topFriendScores.Clear ();
			if (topCityScores != null)
				topCityScores.Clear ();
			if (topCountryScores != null)
				topCountryScores.Clear ();
			if (topWorldScores != null)
				topWorldScores.Clear ();
			if (cityHOFScores != null)
				cityHOFScores.Clear ();
			if (countryHOFScores != null)
				countryHOFScores.Clear ();
			if (worldHOFScores != null)
				worldHOFScores.Clear ();
		}
	}
}
