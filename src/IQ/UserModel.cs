/*
 * Holds the current Player. Each assignment, including Reset's null through the property, raises
 * ChangedEvent with the key "player".
 */
namespace IQ {
	public class UserModel : Model {

		public delegate void ChangedDelegate (string changedKey);
		public event ChangedDelegate ChangedEvent;

		private Player _player;

		public UserModel (IQFront aIQ) : base (aIQ) { }

		public Player player {
			get { return _player; }
			set{
				_player = value;
				if (ChangedEvent != null)
					ChangedEvent ("player");
			}
		}

		public override void Reset () {
			player = null;
		}
	}
}
