/*
 * Caches Player objects keyed by user ID for two rounds (current and previous). It also holds a
 * friends map, the own user, own messages, raw buddy responses, incoming and outgoing buddy
 * requests, and records of sent friend and game invites. Server user responses come in through
 * SetUser, AddFriend, SetBuddyList and SetBuddyRequests, and go through AddPlayer. AddPlayer
 * either refreshes the Player already stored for that ID and round through SetData, or creates and
 * registers one through CreatePlayer, so each ID keeps one Player object per round. SetData copies
 * a field subset chosen by DataType, and it only updates players already present in the matching
 * round dictionary. Listeners hear about changes through ChangedEvent with a KeyType, or through
 * the two buddy events.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using IQ.JSON;
using SELRANEX;

namespace IQ {
    public class PlayersModel : Model {
        public delegate void ChangedDelegate(KeyType changedKey);

        public event ChangedDelegate ChangedEvent;
        public event System.Action BuddiesUpdatedEvent;
        public event System.Action BuddyRequestsUpdatedEvent;

        /// <summary>
        /// Tells ChangedEvent listeners which cached piece changed. otherPlayer is raised both for
        /// another user's data and by SetScore, even when the score belongs to the own user. Reset
        /// raises all six values.
        /// </summary>
        public enum KeyType {
            playersCurrent,
            playersPrevious,
            friends,
            ownUser,
            ownMessages,
            otherPlayer
        }

        /// <summary>
        /// A sent game invite counts as pending in IsGameInvited for this many minutes from the
        /// time it was sent. After that it is dropped.
        /// </summary>
        public const int TOTAL_MINUTES_BETWEEN_INVITES = 30;

        /// <summary>
        /// Current-round players by user ID. The Player objects here are shared with _friends, the
        /// buddy request lists and _ownUser.
        /// </summary>
        IDictionary<int, Player> _playersCurrent;
        /// <summary>
        /// Previous-round players by user ID. The same ID can map to a different Player object here
        /// than in _playersCurrent, with its own data.
        /// </summary>
        IDictionary<int, Player> _playersPrevious;
        /// <summary>
        /// Filled by AddFriend(IQUserResponse), which overwrites the entry for that ID. Nothing in
        /// this class removes single entries; only Reset clears it.
        /// </summary>
        IDictionary<int, Player> _friends;
        /// <summary>
        /// Null until the first SetUser call after construction or Reset. That first call decides
        /// which player is treated as the own user.
        /// </summary>
        Player _ownUser;
        IList<IQMessagesResponse.Message> _ownMessages;
        /// <summary>
        /// Raw buddy responses, not Player objects. SetBuddyList replaces the whole list, and
        /// AddBuddy appends IDs that are not yet present.
        /// </summary>
        IList<IQUserResponse> _buddies;
        /// <summary>
        /// User IDs of sent friend invites. AddSentFriendInvite keeps each ID at most once.
        /// </summary>
        List<int> _sentBuddyInvites = new List<int>();
        /// <summary>
        /// Maps each user ID to the UTC time the game invite was first recorded. IsGameInvited uses
        /// this time to expire old entries.
        /// </summary>
        Dictionary<int, DateTime> _sentGameInvites = new Dictionary<int, DateTime>();
        /// <summary>
        /// Rebuilt from scratch by each SetBuddyRequests call. Holds Player objects so the UI
        /// shares the cached player data.
        /// </summary>
        List<Player> buddyRequestsFromOthersToMe;
        List<Player> ownBuddyRequestsSentToOthers;

        public PlayersModel(IQFront aIQ) : base(aIQ) {
            _playersCurrent = new Dictionary<int, Player>();
            _playersPrevious = new Dictionary<int, Player>();
            _friends = new Dictionary<int, Player>();
            _ownMessages = new List<IQMessagesResponse.Message>();
            _buddies = new List<IQUserResponse>();
            buddyRequestsFromOthersToMe = new List<Player>();
            ownBuddyRequestsSentToOthers = new List<Player>();
        }

        /// <summary>
        /// Returns the live list, so callers that change it directly also change what
        /// IsFriendInvited reports.
        /// </summary>
        public List<int> SentBuddyInvites {
            get { return _sentBuddyInvites; }
            private set { _sentBuddyInvites = value; }
        }

        /// <summary>
        /// Returns the current list object. SetBuddyList replaces that object, so a reference kept
        /// from before SetBuddyList no longer reflects later buddy changes.
        /// </summary>
        public IList<IQUserResponse> Buddies {
            get {
                return _buddies;
            }
        }
        public List<Player> BuddyRequests {
            get {
                return buddyRequestsFromOthersToMe;
            }
        }
        public List<Player> OwnBuddyRequestsSentToOthers {
            get {
                return ownBuddyRequestsSentToOthers;
            }
        }

        /// <summary>
        /// Assigning replaces the whole dictionary and raises playersCurrent. Adding or removing
        /// entries through the getter raises nothing. GetPlayer and CreatePlayer use this property
        /// without a null check, so it has to hold a dictionary whenever they can run.
        /// </summary>
        public IDictionary<int, Player> playersCurrent {
            get {
                return _playersCurrent;
            }
            set {
                _playersCurrent = value;
                //event change current
                if (ChangedEvent != null)
                    ChangedEvent(KeyType.playersCurrent);
            }
        }

        public IDictionary<int, Player> playersPrevious {
            get {
                return _playersPrevious;
            }
            set {
                _playersPrevious = value;
                //event change previous
                if (ChangedEvent != null)
                    ChangedEvent(KeyType.playersPrevious);
            }
        }

        /// <summary>
        /// Assigning raises friends, but AddFriend writes to _friends directly and raises no event.
        /// </summary>
        public IDictionary<int, Player> friends {
            get {
                return _friends;
            }
            set {
                _friends = value;
                if (ChangedEvent != null)
                    ChangedEvent(KeyType.friends);
            }
        }

        /// <summary>
        /// Looks in only one round. TryGetValue leaves player as null when the ID is missing, so
        /// callers get null rather than an exception.
        /// </summary>
        public Player GetPlayer(int aUserID, bool previous = false) {
            Player player;
            if (previous) {
                playersPrevious.TryGetValue(aUserID, out player);
            } else {
                playersCurrent.TryGetValue(aUserID, out player);
            }
            return player;
        }

        public void EmptyCache() {}

        public void SetForeignPlayer(object aData) {}
        public IList<Player> GetForeignPlayers() {
            return null;
        }
        public Player GetPlayerByForeignID(string aID) {
            return null;
        }

        /// <summary>
        /// Returns null until SetUser has run once since construction or Reset.
        /// </summary>
        public Player GetOwnUser() {
            return _ownUser;
        }

        /// <summary>
        /// Sets the user info for either own or another user.
        /// </summary>
        public Player SetUser(IQUserResponse aIQUser, bool aPrevious, DataType aDataType) {
            // AddPlayer runs first, so the returned player is always registered in the chosen
            // round before the own-user check.
            Debug.LogFormat("Setting user data (id: {0}, type: {1})", Debug.cat.Model, aIQUser.id, Enum.GetName(typeof(DataType), aDataType));

            var player = AddPlayer(aIQUser, aPrevious, aDataType);

            // The first user set after construction or Reset is taken as the own user, so the own
            // user's data has to be the first thing passed to SetUser. Later calls for the same ID
            // and round reuse that same Player object, so they still report ownUser.
            if (_ownUser == null) {
                Debug.LogFormat("We have not set our own user. Assuming we just got our own user data. Setting own user (user: {0}).", Debug.cat.Model, player);
                _ownUser = player;
            } else {
                Debug.Log("Setting other user data.", Debug.cat.Model);
            }

            // The comparison is by reference. A previous-round Player with the own user's ID is a
            // different object, so it reports otherPlayer.
            if (ChangedEvent != null)
                ChangedEvent(player == _ownUser ? KeyType.ownUser : KeyType.otherPlayer);

            return player;
        }

        /// <summary>
        /// Keeps the caller's list object itself. RemoveOwnMessage and Reset later change that
        /// list.
        /// </summary>
        public void SetOwnMessages(IList<IQMessagesResponse.Message> aOwnMessages) {
            _ownMessages = aOwnMessages;

            //change
            if (ChangedEvent != null)
                ChangedEvent(KeyType.ownMessages);
        }

        public IList<IQMessagesResponse.Message> GetOwnMessages() {
            return _ownMessages;
        }

        /// <summary>
        /// Removes only the first message with a matching ID and returns at once. For example, IDs
        /// [5, 7, 7] with 7 removed become [5, 7]. No ChangedEvent is raised.
        /// </summary>
        public bool RemoveOwnMessage(int aMessageID) {
            for (int i = 0; i < _ownMessages.Count; i++) {
                if (aMessageID == _ownMessages[i].message_id) {
                    _ownMessages.RemoveAt(i);
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Looks only in the current round and does not touch _friends. It returns the cached
        /// player, or throws if that ID has never been added to the current round.
        /// </summary>
        public Player AddFriend(int aUserID) {

            //existing player
            var player = GetPlayer(aUserID, false);
            if (player == null) {
                throw new Exception("Could not add friend");
            }
            return player;
        }

        /// <summary>
        /// If a current-round player already exists, it is reused as it is and not refreshed with
        /// aIQUser's data. A new player is created only when the ID is missing. The player is then
        /// stored in _friends under the response's ID, replacing any earlier entry.
        /// </summary>
        public Player AddFriend(IQUserResponse aIQUser) {
            //use existing player object if it exists, add new otherwise
            var player = GetPlayer(aIQUser.id, false);
            if (player == null) {
                player = AddPlayer(aIQUser, false, aIQUser.type);
            }

            _friends[aIQUser.id] = player;
            return player;
        }

        /// <summary>
        /// Returns null when the ID is not in _friends.
        /// </summary>
        public Player GetFriendByID(int aUserID) {
            Player player = null;
            _friends.TryGetValue(aUserID, out player);
            return player;
        }

        /// <summary>
        /// Reads the Player flag, which SetData only sets for DataType.BuddyUser. Returns false
        /// both when the ID is not in _friends and when the flag is unset.
        /// </summary>
        public bool OldIsIQFriend(int aUserID) {
            Player player = null;
            _friends.TryGetValue(aUserID, out player);
            if (player == null) {
                return false;
            }
            return player.iqFriend;
        }

        public bool OldIsGameFriend(int aUserID) {
            Player player = null;
            _friends.TryGetValue(aUserID, out player);
            if (player == null) {
                return false;
            }
            return player.gameFriend;
        }

        /// <summary>
        /// For an existing player, the given aDataType decides which fields are refreshed. A new
        /// player goes through CreatePlayer, which always fills it as DataType.IQUser whatever
        /// aDataType says. So a first-seen BuddyUser response does not set iqFriend or gameFriend.
        /// </summary>
        public Player AddPlayer(IQUserResponse aIQUser, bool aPrevious, DataType aDataType) {
            //use existing player object if it exists, add new otherwise
            var player = GetPlayer(aIQUser.id, aPrevious);
            if (player != null) {
                SetData(player, aIQUser, aPrevious, aDataType);
                return player;
            } else { 
                return CreatePlayer(aIQUser, aPrevious);
            }
        }

        /// <summary>
        /// A missing player only logs a warning and raises no event. On success it always raises
        /// otherPlayer, even if the player is the own user.
        /// </summary>
        public void SetScore(int aPlayerId, long aScore, bool aPrevious = false) {
            var player = GetPlayer(aPlayerId, aPrevious);
            if (player == null) {
                Debug.LogWarningFormat("Could not find player (id: {0}, score: {1}, previous: {2})", Debug.cat.Model, aPlayerId, aScore, aPrevious);
                return;
            }

            player.Score = aScore;

            if (ChangedEvent != null)
                ChangedEvent(KeyType.otherPlayer);
        }

        /// <summary>
        /// Returns without a message when aPlayer is null, and with a warning when aIQUser is null.
        /// Data is written to the object stored in the round dictionary under aPlayer.id, which is
        /// aPlayer itself whenever the caller got the player from this model.
        /// </summary>
        public void SetData(Player aPlayer, IQUserResponse aIQUser, bool aPrevious = false, DataType aDataType = DataType.IQUser) {
            if (aPlayer == null)
                return;

            if (aIQUser == null) {
                Debug.LogWarningFormat("Got invalid IQ User reference. Ignoring data for '{0}'.", Debug.cat.Network, aPlayer);
                return;
            }
            Player currentPlayer = null;
            if (aPrevious) {
                // The player has to be registered in the matching round first. This is why
                // CreatePlayer inserts into the dictionary before it calls SetData.
                if (playersPrevious == null || !playersPrevious.TryGetValue(aPlayer.id, out currentPlayer)) {
                    Debug.LogWarning("Player has not been initialized for previous round with AddPlayer(). Skipping.", Debug.cat.Network);
                    return;
                }
            } else {
                if (playersCurrent == null || !playersCurrent.TryGetValue(aPlayer.id, out currentPlayer)) {
                    Debug.LogWarning("Player has not been initialized for current round with AddPlayer(). Skipping.", Debug.cat.Network);
                    return;
                }
            }
            if(currentPlayer == null) {
                Debug.LogWarning("Player ID found from Dictionary but the value was null", Debug.cat.Network);
                return;
            }
            // Achievements are rebuilt only for the full IQUser type. A null list in the response
            // leaves the player with an empty list rather than keeping the old one.
            if(aDataType == DataType.IQUser) {
                IList<Achievement> achievements = new List<Achievement>();
                if(aIQUser.achievements != null) {
                    foreach (IQUserResponse.AchievementInfo achievementInfo in aIQUser.achievements) {
                        Achievement achievement = IQ.achievementsModel.GetAchievement(achievementInfo.id);
                        achievements.Add(achievement);
                    }
                }
                currentPlayer.achievements = achievements;
            }
            // Each DataType copies a different subset of fields. Fields a case does not copy keep
            // their earlier values, so a MessagesUser update leaves age, email and level as they
            // were.
            switch (aDataType) {
                case DataType.IQUser:
                    currentPlayer.age = aIQUser.age;
                    currentPlayer.agegroup = aIQUser.age_segment;
                    currentPlayer.cityRank = aIQUser.city_rank;
                    // City is filled only while it is still null, so the first non-null city
                    // received is kept and later responses do not change it.
                    if(currentPlayer.city == null) {
                        currentPlayer.city = aIQUser.city;
                    }
                    currentPlayer.countryid = aIQUser.country;
                    currentPlayer.countryrank = aIQUser.country_rank;
                    currentPlayer.created = aIQUser.created;
                    // Here email is overwritten only with a non-empty value. The IQUserCompact and
                    // BuddyUser cases overwrite it unconditionally, even with an empty string.
                    if(!string.IsNullOrEmpty(aIQUser.email)) {
                        currentPlayer.email = aIQUser.email;
                    }
                    currentPlayer.firstName = aIQUser.first_name;

                    currentPlayer.foreignID = aIQUser.foreign_id;
                    currentPlayer.picture = aIQUser.picture;
                    currentPlayer.high_resolution_picture = aIQUser.high_resolution_picture;
                    currentPlayer.gender = aIQUser.gender;
                    currentPlayer.alltimescore = aIQUser.highscore;
                    currentPlayer.id = aIQUser.id;
                    currentPlayer.lastName = aIQUser.last_name;
                    currentPlayer.lastPurchase = aIQUser.last_purchase;

                    currentPlayer.lastRoundCountryRank = aIQUser.last_round_country_rank;
                    currentPlayer.lastRoundScore = aIQUser.last_round_score;
                    currentPlayer.lastRoundWorldRank = aIQUser.last_round_world_rank;
                    currentPlayer.lastseen = aIQUser.last_seen;
                    currentPlayer.consecutive_days = aIQUser.consecutive_days;
                    currentPlayer.level = aIQUser.level;
                    currentPlayer.mixpanel = aIQUser.mixpanel;
                    currentPlayer.lastRoundCityRank = aIQUser.previous_city_rank;
                    currentPlayer.worldrank = aIQUser.world_rank;
                    currentPlayer.Score = aIQUser.score;

                    //only information about player's own data
                    if (aIQUser.first_position_count_city > currentPlayer.firstPositionCount_city) {
                        currentPlayer.firstPositionCount_city = aIQUser.first_position_count_city;
                    }
                    // These first-position counters only ever grow. For example, a stored 3 with a
                    // response of 2 stays 3, and a response of 5 sets it to 5.
                    if (aIQUser.first_position_count_country > currentPlayer.firstPositionCount_country) {
                        currentPlayer.firstPositionCount_country = aIQUser.first_position_count_country;
                    }
                    if (aIQUser.first_position_count_world > currentPlayer.firstPositionCount_world) {
                        currentPlayer.firstPositionCount_world = aIQUser.first_position_count_world;
                    }

                    break;
                case DataType.IQUserCompact:
                    currentPlayer.cityRank = aIQUser.city_rank;
                    if(currentPlayer.city == null) {
                        currentPlayer.city = aIQUser.city;
                    }
                    currentPlayer.countryrank = aIQUser.country_rank;
                    currentPlayer.email = aIQUser.email;
                    currentPlayer.firstName = aIQUser.first_name;
                    currentPlayer.picture = aIQUser.picture;
                    currentPlayer.foreignID = aIQUser.foreign_id;
                    currentPlayer.id = aIQUser.id;
                    currentPlayer.lastName = aIQUser.last_name;
                    currentPlayer.lastPurchase = aIQUser.last_purchase;
                    currentPlayer.lastseen = aIQUser.last_seen;
                    currentPlayer.worldrank = aIQUser.world_rank;
                    currentPlayer.Score = aIQUser.score;
                    break;
                case DataType.BuddyUser:
                    currentPlayer.age = aIQUser.age;
                    currentPlayer.agegroup = aIQUser.age_segment;
                    currentPlayer.cityRank = aIQUser.city_rank;
                    if (currentPlayer.city == null) {
                        currentPlayer.city = aIQUser.city;
                    }
                    currentPlayer.countryid = aIQUser.country;
                    currentPlayer.countryrank = aIQUser.country_rank;
                    currentPlayer.created = aIQUser.created;
                    currentPlayer.email = aIQUser.email;

                    currentPlayer.firstName = aIQUser.first_name;
                    currentPlayer.picture = aIQUser.picture;
                    currentPlayer.high_resolution_picture = aIQUser.high_resolution_picture;

                    currentPlayer.foreignID = aIQUser.foreign_id;
                    currentPlayer.gender = aIQUser.gender;
                    currentPlayer.alltimescore = aIQUser.highscore;
                    currentPlayer.id = aIQUser.id;
                    currentPlayer.lastName = aIQUser.last_name;
                    currentPlayer.lastPurchase = aIQUser.last_purchase;

                    currentPlayer.lastRoundCountryRank = aIQUser.last_round_country_rank;
                    currentPlayer.lastRoundScore = aIQUser.last_round_score;
                    currentPlayer.lastRoundWorldRank = aIQUser.last_round_world_rank;
                    currentPlayer.lastseen = aIQUser.last_seen;
                    currentPlayer.level = aIQUser.level;
                    currentPlayer.mixpanel = aIQUser.mixpanel;
                    currentPlayer.lastRoundCityRank = aIQUser.previous_city_rank;
                    currentPlayer.worldrank = aIQUser.world_rank;
                    currentPlayer.Score = aIQUser.score;

                    //only information about player's own data
                    if (aIQUser.first_position_count_city > currentPlayer.firstPositionCount_city) {
                        currentPlayer.firstPositionCount_city = aIQUser.first_position_count_city;
                    }
                    if (aIQUser.first_position_count_country > currentPlayer.firstPositionCount_country) {
                        currentPlayer.firstPositionCount_country = aIQUser.first_position_count_country;
                    }
                    if (aIQUser.first_position_count_world > currentPlayer.firstPositionCount_world) {
                        currentPlayer.firstPositionCount_world = aIQUser.first_position_count_world;
                    }

                    // Only this data type writes the friend flags that OldIsIQFriend and
                    // OldIsGameFriend read.
                    currentPlayer.iqFriend = aIQUser.iq_friend;
                    currentPlayer.gameFriend = aIQUser.game_friend;
                    break;

                // The smallest subset. It leaves email, age, picture resolution, achievements and
                // the friend flags untouched.
                case DataType.MessagesUser:
                    currentPlayer.cityRank = aIQUser.city_rank;
                    if (currentPlayer.city == null) {
                        currentPlayer.city = aIQUser.city;
                    }
                    currentPlayer.countryrank = aIQUser.country_rank;

                    currentPlayer.firstName = aIQUser.first_name;
                    currentPlayer.picture = aIQUser.picture;
                    currentPlayer.foreignID = aIQUser.foreign_id;
                    currentPlayer.id = aIQUser.id;
                    currentPlayer.lastName = aIQUser.last_name;
                    currentPlayer.lastseen = aIQUser.last_seen;

                    currentPlayer.worldrank = aIQUser.world_rank;
                    currentPlayer.Score = aIQUser.score;
                    break;
            }
        }

        /// <summary>
        /// Any existing entry for the ID in that round is replaced with a fresh Player. Other
        /// holders such as _friends or _ownUser keep referring to the old object. Inserting before
        /// SetData is required, because SetData only updates players it can find in the dictionary.
        /// </summary>
        Player CreatePlayer(IQUserResponse aIQUser, bool aPrevious = false) {
            Player player = new Player(aIQUser.id);

            if (aPrevious) {
                if (playersPrevious.ContainsKey(player.id)) {
                    playersPrevious[player.id] = player;
                } else {
                    playersPrevious.Add(player.id, player);
                }
            } else {

                if (playersCurrent.ContainsKey(player.id)) {
                    playersCurrent[player.id] = player;
                } else {
                    playersCurrent.Add(player.id, player);
                }

            }

            // No data type is passed, so the IQUser default applies for every newly created
            // player.
            SetData(player, aIQUser, aPrevious);

            return player;
        }

        /// <summary>
        /// A null list is treated as empty, which leaves no buddies. Players that already exist are
        /// not refreshed with the buddy data, because AddPlayer only runs for IDs missing from the
        /// current round. With duplicate IDs in the input, _friends ends up with one entry while
        /// _buddies keeps both responses.
        /// </summary>
        public void SetBuddyList(IList<IQUserResponse> aBuddies) {
            if(aBuddies == null) {
                UnityEngine.Debug.LogWarning("Received null for buddies. Assuming empty list.");
                aBuddies = new List<IQUserResponse>();
            }
            foreach(IQUserResponse buddy in aBuddies) {
                //do we have the buddy player object
                var player = IQ.playersModel.GetPlayer(buddy.id, false);
                if (player == null) {
                    //add the buddy player
                    player = IQ.playersModel.AddPlayer(buddy, false, buddy.type);
                }
                //add to friends
                AddFriend(buddy);
            }
            // Stores the caller's list object, or the new empty list for null. Later AddBuddy
            // calls append to that object.
            _buddies = aBuddies;
            if( BuddiesUpdatedEvent != null ) {
                BuddiesUpdatedEvent();
            }
        }
        /// <summary>
        /// Appends only to the raw _buddies list. It creates no Player and does not touch _friends.
        /// The ID check runs against _buddies after each addition, so duplicates inside one batch
        /// are skipped too. BuddiesUpdatedEvent fires even when nothing was added.
        /// </summary>
        public void AddBuddy(IList<IQBuddyListFullResponse.IQBuddyUserResponse> aBuddies) {
            if (aBuddies == null) {
                UnityEngine.Debug.LogWarning("Received null addition for buddy list. Assuming empty list.");
                aBuddies = new List<IQBuddyListFullResponse.IQBuddyUserResponse>();
            }
            foreach (IQBuddyListFullResponse.IQBuddyUserResponse buddyUser in aBuddies) {

                if(_buddies.Any( (buddy) => buddy.id == buddyUser.id )) {
                    UnityEngine.Debug.LogWarningFormat("Buddy '{0} {1}' already on buddy list. Not adding twice.", buddyUser.first_name, buddyUser.last_name);
                    continue;
                }
                _buddies.Add(buddyUser);
            }
            if(BuddiesUpdatedEvent != null) {
                BuddiesUpdatedEvent();
            }
        }
        /// <summary>
        /// Both lists are rebuilt before the single event fires, so listeners always see incoming
        /// and outgoing requests from the same update.
        /// </summary>
        public void SetBuddyRequests(IList<IQUserResponse> buddyRequestSenders, IList<IQUserResponse> buddyRequestReceivers) {
            SetBuddyRequestsFromOthersToMe(buddyRequestSenders);
            SetOwnBuddyRequestsSentToOthers(buddyRequestReceivers);
            if (BuddyRequestsUpdatedEvent != null) {
                BuddyRequestsUpdatedEvent();
            }
        }
        /// <summary>
        /// Clears first, so a null or empty input leaves no incoming requests. Existing players are
        /// reused without refreshing their data.
        /// </summary>
        void SetBuddyRequestsFromOthersToMe(IList<IQUserResponse> aBuddyRequests) {
            if (aBuddyRequests == null) {
                Debug.LogWarning("Received null for buddy requests (sent to me by others). Assuming empty list.", Debug.cat.Social);
                aBuddyRequests = new List<IQUserResponse>();
            }
            buddyRequestsFromOthersToMe.Clear();
            foreach (var buddySender in aBuddyRequests) {
                var player = IQ.playersModel.GetPlayer(buddySender.id, false);
                if (player == null) {
                    player = IQ.playersModel.AddPlayer(buddySender, false, buddySender.type);
                }

                buddyRequestsFromOthersToMe.Add(player);
            }
        }
        void SetOwnBuddyRequestsSentToOthers(IList<IQUserResponse> aBuddyRequests) {
            if (aBuddyRequests == null) {
                Debug.LogWarning("Received null for buddy requests (sent to others). Assuming empty list.", Debug.cat.Social);
                aBuddyRequests = new List<IQUserResponse>();
            }
            ownBuddyRequestsSentToOthers.Clear();
            foreach (var buddySender in aBuddyRequests) {
                var player = IQ.playersModel.GetPlayer(buddySender.id, false);
                if (player == null) {
                    player = IQ.playersModel.AddPlayer(buddySender, false, buddySender.type);
                }

                ownBuddyRequestsSentToOthers.Add(player);
            }
        }

        /// <summary>
        /// Searches only incoming requests, not ones this user sent. Returns null when there is no
        /// match.
        /// </summary>
        public Player GetBuddyRequestByID(int aUserID) {
            for (int i = 0; i < buddyRequestsFromOthersToMe.Count; i++) {
                if (aUserID == buddyRequestsFromOthersToMe[i].id) {
                    return buddyRequestsFromOthersToMe[i];
                }

            }
            return null;
        }

        /// <summary>
        /// Returns the first raw response with that ID, or null.
        /// </summary>
        public IQUserResponse GetBuddyByID(int aUserID) {
            for (int i = 0; i < _buddies.Count; i++) {
                if (aUserID == _buddies[i].id) {
                    return _buddies[i];
                }
            }

            return null;
        }

        /// <summary>
        /// Filters by the game_friend flag on each raw response. It returns a new list each call,
        /// so changing it does not affect _buddies.
        /// </summary>
        public List<IQUserResponse> GetAllBuddies() {
            List<IQUserResponse> buddies = new List<IQUserResponse>();
            for (int i = 0; i < _buddies.Count; i++) {
                if (_buddies[i].game_friend) {
                    buddies.Add(_buddies[i]);
                }
            }
            return buddies;
        }

        /// <summary>
        /// Same as GetAllBuddies, but it filters on the iq_friend flag.
        /// </summary>
        public List<IQUserResponse> GetAllFriends() {
            List<IQUserResponse> buddies = new List<IQUserResponse>();
            for (int i = 0; i < _buddies.Count; i++) {
                if (_buddies[i].iq_friend) {
                    buddies.Add(_buddies[i]);
                }
            }
            return buddies;
        }

        /// <summary>
        /// IsGameFriend is true for any ID present in _buddies, and IsIQFriend can only be true for
        /// such an ID. So the result is true exactly when the ID is in _buddies.
        /// </summary>
        public bool IsFriend(int aUserID) {
            if (IsGameFriend(aUserID) || IsIQFriend(aUserID)) {
                return true;
            } else {
                return false;
            }
        }

        /// <summary>
        /// Checks only that the ID is present in _buddies. It does not read the game_friend flag of
        /// the response.
        /// </summary>
        public bool IsGameFriend(int aUserID) {
            return GetBuddyByID(aUserID) != null;
        }

        public bool IsIQFriend(int aUserID) {
            for (int i = 0; i < _buddies.Count; i++) {
                if (aUserID == _buddies[i].id && _buddies[i].iq_friend) {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Scans the whole list and appends only when the ID is absent, which keeps the list free
        /// of duplicates.
        /// </summary>
        public void AddSentFriendInvite(int aUserID) {
            bool found = false;
            for (int x = 0; x < _sentBuddyInvites.Count; x++) {
                if (aUserID == _sentBuddyInvites[x])
                    found = true;
            }

            if (!found)
                _sentBuddyInvites.Add(aUserID);
        }

        /// <summary>
        /// Walks backwards so that RemoveAt does not shift an unvisited item into the current
        /// index. Every copy of the ID is removed.
        /// </summary>
        public void RemoveSentFriendInvite(int aUserID) {
            for (int x = _sentBuddyInvites.Count - 1; x >= 0; x--) {
                if (aUserID == _sentBuddyInvites[x])
                    _sentBuddyInvites.RemoveAt(x);
            }
        }

        public bool IsFriendInvited(int aUserID) {
            bool invited = false;

            for (int x = 0; x < _sentBuddyInvites.Count; x++) {
                if (aUserID == _sentBuddyInvites[x]) {
                    invited = true;
                    break;
                }
            }                

            return invited;
        }

        /// <summary>
        /// Keeps the first timestamp, so recording the same invite again inside the window does not
        /// restart the 30-minute clock.
        /// </summary>
        public void AddSentGameInvite(int aUserID) {
            if (!_sentGameInvites.ContainsKey(aUserID))
                _sentGameInvites.Add(aUserID, DateTime.UtcNow);
        }

        public void RemoveSentGameInvite(int aUserID) {
            if (_sentGameInvites.ContainsKey(aUserID))
                _sentGameInvites.Remove(aUserID);
        }

        /// <summary>
        /// Expires entries lazily, only when asked. For example, an invite sent at 12:00 UTC is
        /// still pending at 12:29:59 (29.98 minutes). At 12:30 it is 30 minutes, which is at least
        /// the limit, so the entry is removed and the call returns false.
        /// </summary>
        public bool IsGameInvited(int aUserID) {
            if (_sentGameInvites.ContainsKey(aUserID)) {
                //if its over 30 minutes we can test again
                if (DateTime.UtcNow.Subtract(_sentGameInvites[aUserID]).TotalMinutes >= TOTAL_MINUTES_BETWEEN_INVITES) {
                    RemoveSentGameInvite(aUserID);
                }
            }

            return _sentGameInvites.ContainsKey(aUserID);
        }

        /// <summary>
        /// _sentGameInvites is not cleared, so pending game invites and their expiry times survive
        /// a Reset. The events fire only after every collection is emptied.
        /// </summary>
        public override void Reset() {
            _ownUser = null;
            if (_playersCurrent != null)
                _playersCurrent.Clear();

            if (_playersPrevious != null)
                _playersPrevious.Clear();

            if (_friends != null)
                _friends.Clear();

            if (_ownMessages != null)
                _ownMessages.Clear();

            if (_buddies != null) {
                _buddies.Clear();
            }
            if (buddyRequestsFromOthersToMe != null) {
                buddyRequestsFromOthersToMe.Clear();
            }
            if (ownBuddyRequestsSentToOthers != null) {
                ownBuddyRequestsSentToOthers.Clear();
            }
            if (SentBuddyInvites != null) {
                SentBuddyInvites.Clear();
            }

            if (ChangedEvent != null) {
                ChangedEvent(KeyType.friends);
                ChangedEvent(KeyType.otherPlayer);
                ChangedEvent(KeyType.ownMessages);
                ChangedEvent(KeyType.ownUser);
                ChangedEvent(KeyType.playersPrevious);
                ChangedEvent(KeyType.playersCurrent);

            }
        }

        /// <summary>
        /// Chooses which field subset SetData copies from a response.
        /// </summary>
        public enum DataType {
            IQUser,
            IQUserCompact,
            BuddyUser, //this contains iq_friend and game_friend keys
            MessagesUser
        }

    }
}
