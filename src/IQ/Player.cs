using System;
using System.Collections.Generic;

namespace IQ
{
    /// <summary>
    /// A back-end user as PlayersModel keeps it; filled from IQUserResponse by PlayersModel.SetData.
    /// Not the seat at a table, which is the global Player.
    /// </summary>
    public class Player
    {
        /// <summary>
        /// A user whose account is younger than this counts as relatively new.
        /// </summary>
        public const int RELATIVELY_NEW_DAYS = 7;

        public int id;
        public IList<Achievement> achievements;

        public int age;
        public string agegroup;
        public string gender;
        public string email;
        public string firstName;
        public string lastName;
        public string foreignID;
        public string picture;
        public string high_resolution_picture;

        public string city;
        public int cityRank;
        public string countryid;
        public int countryrank;
        public int worldrank;

        public long created;
        public long lastseen;
        public long lastPurchase;
        public int consecutive_days;
        public int level;
        public bool mixpanel;

        public long alltimescore;
        public long lastRoundScore;
        public int lastRoundCityRank;
        public int lastRoundCountryRank;
        public int lastRoundWorldRank;

        public int firstPositionCount_city;
        public int firstPositionCount_country;
        public int firstPositionCount_world;

        public bool iqFriend;
        public bool gameFriend;

        public long Score { get; set; }

        public Player(int aID)
        {
            id = aID;
            achievements = new List<Achievement>();
        }

        public string FullName
        {
            get { return string.Format("{0} {1}", firstName, lastName).Trim(); }
        }

        /// <summary>
        /// True while the account, created at the Unix time in created, is under RELATIVELY_NEW_DAYS
        /// old.
        /// </summary>
        public bool IsRelativelyNew
        {
            get { return created > 0 && DateTime.UtcNow.Subtract(new DateTime(1970, 1, 1).AddSeconds(created)).TotalDays < RELATIVELY_NEW_DAYS; }
        }

        public override string ToString()
        {
            return string.Format("[Player] (id: {0}): {1}", id, FullName);
        }
    }
}
