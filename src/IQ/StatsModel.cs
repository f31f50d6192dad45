/*
 * Holds peer, women and men IQ figures and the smartest woman and man, written together by
 * SetStats. Both SetStats and Reset raise ChangedEvent, so listeners refresh after a reset as
 * well.
 */
namespace IQ {
	public class StatsModel : Model {

		public delegate void ChangedDelegate ();
		public event ChangedDelegate ChangedEvent;

		public int peerIQ {
			get;
			private set;
		}

		public int womenIQ {
			get;
			private set;
		}

		public int menIQ {
			get;
			private set;
		}

		public Player smartestWoman {
			get;
			private set;
		}

		public Player smartestMan {
			get;
			private set;
		}

		public StatsModel (IQFront aIQ) : base (aIQ) { }

		/// <summary>
		/// The women's IQ argument comes before the men's.
		/// </summary>
		public void SetStats (int aPeerIQ, int aWomenIQ, int aMenIQ, Player aSmartestWoman, Player aSmartestMan) {
			peerIQ = aPeerIQ;
			menIQ = aMenIQ;
			womenIQ = aWomenIQ;
			smartestWoman = aSmartestWoman;
			smartestMan = aSmartestMan;

			if (ChangedEvent != null)
				ChangedEvent ();
		}
		public override void Reset () {
			peerIQ = 0;
			menIQ = 0;
			womenIQ = 0;
			smartestWoman = null;
			smartestMan = null;

			if (ChangedEvent != null)
				ChangedEvent ();
		}
	}
}
