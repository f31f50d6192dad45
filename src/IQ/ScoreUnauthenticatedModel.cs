/*
 * Keeps country and world leaderboards sorted from high to low by either last round score or
 * current Score, plus a country code taken from the country list. Raises ChangedEvent naming the
 * list after each set.
 */
using System.Collections.Generic;
using UnityEngine;
using System.Collections;
using System.Linq;

namespace IQ {
	public class ScoreUnauthenticatedModel : Model {
		public enum ScoreType{
			Country = 0,
			World = 1
		};

		public delegate void ChangedDelegate (ScoreType scoreType);
		public event ChangedDelegate ChangedEvent;

		private IList<Player> countryScores = new List<Player>();
		private IList<Player> worldScores = new List<Player>();

		private string countryCode = "00";
		
		public ScoreUnauthenticatedModel(IQFront aIQ) : base (aIQ) { }

		public override void Reset () {

			if (countryScores != null)
				countryScores.Clear ();
			if (worldScores != null)
				worldScores.Clear ();

		}

		public void SetCountryScores (IList<Player> aScores, bool aUseLastWeek) {
			// Null or empty input leaves the previous list and country code in place, yet
			// ChangedEvent still fires.
			if (aScores != null && aScores.Count != 0) {
				countryScores = aScores.OrderByDescending (x => aUseLastWeek ? x.lastRoundScore : x.Score).ToList ();
				// Taken from the highest-placed player with a non-empty countryid. If no player
				// has one, the code keeps its previous value.
				var playerWithCountry = countryScores.FirstOrDefault (x => !string.IsNullOrEmpty (x.countryid));
				if (playerWithCountry != null)
					countryCode = playerWithCountry.countryid;
			}

			if (ChangedEvent != null)
				ChangedEvent (ScoreType.Country);
		}

		public IList<Player> GetCountryScores (uint aLimit = 0) {
			// 0 returns the live list; any other limit returns a trimmed copy.
			if (aLimit == 0)
				return countryScores;
			return countryScores.Take((int)aLimit).ToList ();
		}

		public string GetCountryID(){
			return countryCode;
		}

		public void SetWorldScores (IList<Player> aScores, bool aUseLastWeek) {
			worldScores = aScores.OrderByDescending (x => aUseLastWeek ? x.lastRoundScore : x.Score).ToList ();
			if (ChangedEvent != null)
				ChangedEvent (ScoreType.World);
		}

		public IList<Player> GetWorldScores (uint aLimit = 0) {
			if (aLimit == 0)
				return worldScores;
			return worldScores.Take ((int)aLimit).ToList ();
		}
	}
}
