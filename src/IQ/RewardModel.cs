/*
 * Keeps the brain meter level list, each entry carrying a threshold and bundles, and raises
 * ChangedEvent whenever SetLevels replaces it. The lookups below index that list by level number.
 */
using SELRANEX;
using System;
using System.Collections.Generic;

namespace IQ {
	public class RewardModel : Model {

		public delegate void ChangedDelegate ();
		public event ChangedDelegate ChangedEvent;

		public IList<BrainMeterLevel> levels { get; private set; }

		public RewardModel (IQFront aIQ) : base (aIQ) {
		}

		public void SetLevels (IList<BrainMeterLevel> aLevels) {
			levels = aLevels;
			if (ChangedEvent != null)
				ChangedEvent ();
		}

		public int numberOfLevels {
			get {
				// Before any SetLevels call, the count falls back to 5.
				if (levels == null)
					return 5;
				return levels.Count;
			}
		}

		public BrainMeterLevel GetLevel (int aBrainMeterLevel) {
			if (aBrainMeterLevel < 0 || aBrainMeterLevel >= levels.Count) {
				Debug.LogWarningFormat ("Invalid brain meter level: {0}", Debug.cat.reward, aBrainMeterLevel);
				return null;
			}
			return levels[aBrainMeterLevel];
		}

		public int GetThreshold (int aLevel) {
			// A level outside the list yields int.MaxValue instead of logging a warning.
			return aLevel < levels.Count && aLevel >= 0 ? levels[aLevel].threshold : int.MaxValue;
		}

		public IList<Bundle> GetBundles (int aLevel) {
			return levels[aLevel].bundles;
		}

		public override void Reset () {
			// Clears in place the list object that SetLevels stored, and raises no ChangedEvent.
			if (levels != null)
				levels.Clear ();
		}
	}
}
