/*
 * User record as sent by the server: profile fields, ranks, scores and timestamps, earned
 * achievements and friend flags. The Int properties give int views of the long score fields. The
 * list field lets the same class hold an array reply, which the converter wraps under list.
 */
using System.Collections.Generic;
using UnityEngine;

namespace IQ.JSON
{
    public class IQUserResponse : IQData
    {
        public string first_name;
        public string last_name;
        public string picture;
        public string high_resolution_picture;


        public int consecutive_days;
        public int level;

        public long last_purchase;

        public int last_round_world_rank;
        public long score_ts;

        public List<AchievementInfo> achievements;

        public string last_round_score_env;

        public long created;
        public long highscore_ts;

        public string score_env;

        public bool mixpanel;
        public string age_segment;

        public int country_rank;
        public string foreign_id;
        public int age;
        public string gender;
        public int id;
        public string email;


        public int world_rank;
        public string country;
        public long last_round_score;
        public int last_round_country_rank;
        public bool liked;
        public string highscore_env;
        public long score;
        public long highscore;
        public string city;
        public int city_rank;
        public long last_seen;
        public int previous_city_rank;

        /// <summary>
        /// One earned achievement: its id and a ts value.
        /// </summary>
        public class AchievementInfo
        {
            public int id;
            public int ts;
        }

        public int first_position_count_city;
        public int first_position_count_country;
        public int first_position_count_world;

        public bool iq_friend;
        public bool game_friend;

        public PlayersModel.DataType type;

        /// <summary>
        /// Returns last round score as an int
        /// </summary>
        public int IntLastRoundScore
        {
            // The cast is unchecked unless the build enables overflow checking, so values above
            // int.MaxValue wrap; 3000000000 becomes -1294967296. The same holds for IntScore and
            // IntHighscore.
            get
            {
                return (int)last_round_score;
            }
        }

        /// <summary>
        /// Returns score as an int
        /// </summary>
        public int IntScore
        {
            get
            {
                return (int)score;
            }
        }

        /// <summary>
        /// Returns highscore as an int
        /// </summary>
        public int IntHighscore
        {
            get
            {
                return (int)highscore;
            }
        }

        /// <summary>
        /// For method user, the converter finds this class by name, and an array reply wrapped as
        /// {"list":[...]} fills this field with one IQUserResponse per user.
        /// </summary>
        public IList<IQUserResponse> list;
    }
}
