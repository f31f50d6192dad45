/*
 * Holds a Unix time value. Every set raises ChangedEvent even when the value is unchanged, and
 * Reset zeroes the field directly and raises the event once.
 */
namespace IQ {
	public class TimeModel : Model {

		public delegate void ChangedDelegate ();
		public event ChangedDelegate ChangedEvent;

		private int _unixTime;

		public TimeModel (IQFront aIQ) : base (aIQ) { }

		public int UnixTime {
			get { return _unixTime; }
			set {
				_unixTime = value;
				if (ChangedEvent != null)
					ChangedEvent ();
			}
		}

		public override void Reset () {
			_unixTime = 0;

			if (ChangedEvent != null)
				ChangedEvent ();
		}
	}
}
