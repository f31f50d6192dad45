/*
 * Holds session state for authentication and the current round, and tells listeners about changes
 * through events. The Authenticated setter raises AuthenticatedEvent only when the value actually
 * changes. The WeeklyResetIn setter raises WeeklyResetInChangedEvent on every assignment, even
 * when the value is the same. Disconnected and FireRoundTimeLeftEvent store nothing; they pass
 * their arguments straight to their events when any listener is attached. Reset is empty, so every
 * field keeps its value across a reset.
 */
using System;

namespace IQ
{
    public class AuthenticationModel : Model
    {
        public delegate void VoidDelegate();
        public event AuthenticatedDelegate AuthenticatedEvent;

        public delegate void AuthenticatedDelegate(bool authenticated);
        public event DisconnectedDelegate DisconnectedEvent;

        public delegate void DisconnectedDelegate(int aCode, string aReason, string aMessage, bool aDisconnect);
        public event RoundTimeLeft RoundTimeLeftEvent;

        public delegate void RoundTimeLeft(int roundTimeLeft);
        public event Action WeeklyResetInChangedEvent;

        private bool _authenticated;
        private bool _created;
        private bool _hasWeeklyCompetition;
        private int _weeklyResetIn;
        private int _roundID;
        private string _salt = string.Empty;

        public bool HasWeekCompetition
        {
            get { return _hasWeeklyCompetition; }
            set
            {
                _hasWeeklyCompetition = value;
            }
        }

        public int WeeklyResetIn
        {
            get { return _weeklyResetIn; }
            set
            {
                _weeklyResetIn = value;
                // Fires on every assignment, so assigning the value it already holds still
                // notifies listeners.
                if (WeeklyResetInChangedEvent != null)
                {
                    WeeklyResetInChangedEvent();
                }
            }
        }

        public int RoundID
        {
            get
            {
                return _roundID;
            }

            set
            {
                _roundID = value;
            }
        }

        public string Salt
        {
            get
            {
                return _salt;
            }

            set
            {
                _salt = value;
            }
        }

        public bool Authenticated
        {
            get
            {
                return _authenticated;
            }

            set
            {
                // The log runs before the equality check, so repeated assignments of the same
                // value are still logged even though no event follows.
                SELRANEX.Debug.Log("AuthenticationModel::Authenticated: " + value);
                // Returning early on an unchanged value keeps listeners from seeing duplicate
                // notifications, for example when true is assigned twice in a row.
                if (_authenticated == value)
                {
                    return;
                }

                _authenticated = value;
                if (AuthenticatedEvent != null)
                {
                    SELRANEX.Debug.Log("AuthenticationModel Authenticated, value changed, launching AuthenticatedEvent / " + _authenticated);
                    AuthenticatedEvent(_authenticated);
                }
            }
        }

        /// <summary>
        /// Forwards the server's disconnect details to listeners without changing Authenticated or
        /// any other field.
        /// </summary>
        public void Disconnected(int aCode, string aReason, string aMessage, bool aDisconnect)
        {
            if (DisconnectedEvent != null)
            {
                DisconnectedEvent(aCode, aReason, aMessage, aDisconnect);
            }
        }

        public bool Created
        {
            get
            {
                return _created;
            }

            set
            {
                _created = value;
            }
        }

        public void FireRoundTimeLeftEvent(int aTime)
        {
            if (RoundTimeLeftEvent != null)
            {
                RoundTimeLeftEvent(aTime);
            }
        }
        public AuthenticationModel(IQFront aIQ) : base(aIQ)
        {
        }

        /// <summary>
        /// Leaves every field as it is, including Authenticated and Salt.
        /// </summary>
        public override void Reset()
        {
        }
    }
}
