using System;
using System.Collections.Generic;

namespace IQ
{
    /// <summary>
    /// In-memory achievement catalogue, indexed by id and grouped by label, with each group sorted
    /// by ordering.
    /// </summary>
    public class AchievementModel : Model
    {
        public AchievementModel(IQFront aIQ) : base(aIQ)
        {
            achievements = new List<Achievement>();
            _achievementDictionary = new Dictionary<int, Achievement>();
            achievementsByLabel = new Dictionary<string, List<Achievement>>();
        }

        public delegate void ChangedDelegate();
        public event ChangedDelegate ChangedEvent;

        public IList<Achievement> achievements { get; private set;}
        public IDictionary<string, List<Achievement>> achievementsByLabel { get; private set;}
        private IDictionary<int, Achievement> _achievementDictionary;

        /// <summary>
        /// The passed list becomes the live list. Call Reset before loading a new set, because the
        /// label groups and id table are only added to here.
        /// </summary>
        public void SetAchievements(IList<Achievement> aAchievements)
        {
            achievements = aAchievements;

            foreach (Achievement achievement in achievements)
            {
                if (!achievementsByLabel.ContainsKey(achievement.label))
                {
                    achievementsByLabel[achievement.label] = new List<Achievement>();
                }
                achievementsByLabel[achievement.label].Add(achievement);
                // With duplicate ids, the last achievement wins in the id table.
                _achievementDictionary[achievement.id] = achievement;
            }

            foreach (List<Achievement> labelAchievements in achievementsByLabel.Values)
            {
                // Sorting happens after all adds, so each label group ends up ascending by
                // ordering.
                labelAchievements.Sort(SortAchievementByOrder);
            }

            if (ChangedEvent != null)
            {
                ChangedEvent();
            }
        }

        public Achievement GetAchievement(int aID)
        {
            // An unknown id throws KeyNotFoundException.
            return _achievementDictionary[aID];
        }

        /// <summary>
        /// True if the own user holds any achievement with this label. An unknown label throws
        /// KeyNotFoundException.
        /// </summary>
        public bool HasAchievement(string aLabel)
        {
            foreach (Achievement achievementInLabel in this.IQ.achievementsModel.achievementsByLabel[aLabel])
            {
                foreach (Achievement ownAchievement in this.IQ.playersModel.GetOwnUser().achievements)
                {
                    if (ownAchievement.id == achievementInLabel.id)
                    {
                        return true;
                    }
                }
            }
            return false;
        }

        /// <summary>
        /// Returns the first match in list order, or null when none matches.
        /// </summary>
        public Achievement GetAchievementByLabelAndOrder(string aLabel, int aOrder = 0)
        {
            Achievement achievementToReturn = null;
            foreach (Achievement currentAchievement in achievements)
            {
                if (currentAchievement.label == aLabel && currentAchievement.ordering == aOrder)
                {
                    achievementToReturn = currentAchievement;
                    break;
                }
            }
            return achievementToReturn;
        }

        /// <summary>
        /// Gets total achievement points achieved by user
        /// </summary>
        /// <param name="aUserID">A user id</param>
        /// <returns>Total achievement points achieved by user</returns>
        public int GetAchievementPointsForUser(int aUserID)
        {
            // Sums the player's own achievement entries; an empty list gives 0.
            IList<Achievement> playerAchievements = this.IQ.playersModel.GetPlayer(aUserID, false).achievements;
            int points = 0;
            foreach (Achievement achievement in playerAchievements)
            {
                points += achievement.points;
            }
            return points;
        }

        /// <summary>
        /// Get the highest available rank or achievement for a specified achievement label and threshold value.
        /// Method looks up the available achievements and returns the 'highest' one, for which the threshold is met.
        /// e.g : If achievement has been made with score 1002 value, then for score-achievements the 1000 Rank is returned, given that it is the highest Rank thas has been passed.
        /// 
        /// Variables ascendingThreshold controls how achievements are looked up
        /// True : Highest available score NOT exceeding the threshold (score), where ordering is ascending
        /// False : Lowest available score, not exceeding the threshold (score), where ordering is descending
        /// </summary>
        /// <param name="aLabel">An achievement label</param>
        /// <param name="aThreshold">A score to compare with</param>
        /// <param name="aAscendingThreshold">A threshold order</param>
        /// <returns>Achievement of highest rank, which does not exceed the threshold</returns>
        public Achievement GetHighestRankForThreshold(string aLabel, int aThreshold, bool aAscendingThreshold = true)
        {
            // Returns null when nothing qualifies. Ascending, thresholds 100, 500, 1000 with
            // aThreshold 1002 give 1000. Descending, thresholds 1, 10, 100 with aThreshold 7 give
            // 10, the smallest threshold at or above 7.
            Achievement achievementToReturn = null;

            foreach (Achievement currentAchievement in achievements)
            {
                if (currentAchievement.label == aLabel)
                {
                    if (achievementToReturn == null)
                    {
                        if ((aAscendingThreshold && currentAchievement.threshold <= aThreshold) || !aAscendingThreshold && currentAchievement.threshold >= aThreshold)
                        {
                            achievementToReturn = currentAchievement;
                            continue;
                        }
                    }

                    if ((aAscendingThreshold && currentAchievement.threshold <= aThreshold) || !aAscendingThreshold && currentAchievement.threshold >= aThreshold)
                    {
                        // Strict comparison, so among equal thresholds the earliest in list order
                        // is kept.
                        if ((aAscendingThreshold && currentAchievement.threshold > achievementToReturn.threshold) || (!aAscendingThreshold && currentAchievement.threshold < achievementToReturn.threshold))
                        {
                            achievementToReturn = currentAchievement;
                        }
                    }
                }

            }

            return achievementToReturn;
        }

        /// <summary>
        /// Gets all achievements which are in the same chain
        /// </summary>
        /// <param name="aAchievementID">A achievement id</param>
        /// <returns>All achievements in chain</returns>
        public IList<Achievement> GetChainedAchievements(int aAchievementID)
        {
            List<Achievement> chainedAchievements = new List<Achievement>();
            // An unknown id throws. An empty label returns an empty list rather than every
            // unlabelled achievement. Otherwise the result includes the given achievement itself,
            // in list order.
            string achievementLabel = _achievementDictionary[aAchievementID].label;
            if (achievementLabel != String.Empty)
            {
                foreach(Achievement currentAchievement in achievements)
                {
                    if(currentAchievement.label == achievementLabel)
                    {
                        chainedAchievements.Add(currentAchievement);
                    }
                }
            }
            return chainedAchievements;
        }

        /// <summary>
        /// Gets total achievements achieved by user for a given label
        /// </summary>
        /// <param name="aLabel">A achievement label</param>
        /// <returns>Total achievements achieved by user for label</returns>
        public int GetTotalAchievedByLabel(string aLabel)
        {
            // Counts matches against the own user's list; an id appearing twice there counts
            // twice.
            int achieved = 0;
            foreach (Achievement achievementInLabel in this.IQ.achievementsModel.achievementsByLabel[aLabel])
            {
                foreach (Achievement ownAchievement in this.IQ.playersModel.GetOwnUser().achievements)
                {
                    if (ownAchievement.id == achievementInLabel.id)
                    {
                        ++achieved;
                    }
                }
            }
            return achieved;
        }

        /// <summary>
        /// Gets total achievement points achieved for a given label for a specified player
        /// </summary>
        /// <param name="aLabel">A achievement label</param>
        /// <param name="aPlayer">A player</param>
        /// <returns>Total achivement points achieved for label by player</returns>
        public int GetTotalAchievementPointsByLabelForUser(string aLabel, Player aPlayer)
        {
            int points = 0;
            foreach (Achievement achievementInLabel in this.IQ.achievementsModel.achievementsByLabel[aLabel])
            {
                foreach (Achievement playerAchievement in aPlayer.achievements)
                {
                    if (playerAchievement.id == achievementInLabel.id)
                    {
                        // Points come from the catalogue entry, not from the player's copy.
                        points += achievementInLabel.points;
                    }
                }
            }
            return points;
        }

        /// <summary>
        /// Gets total achievement points for a given label
        /// </summary>
        /// <param name="aLabel">A achievement label</param>
        /// <returns>A total achievement points for a label</returns>
        public int GetTotalAchievementPointsByLabel(string aLabel)
        {
            int points = 0;
            foreach(Achievement currentAchievement in this.IQ.achievementsModel.achievementsByLabel[aLabel])
            {
                points += currentAchievement.points;
            }
            return points;
        }

        /// <summary>
        /// Gets all achievement points awailable in a game
        /// </summary>
        /// <returns>Total achievement points</returns>
        public int GetTotalAchievementPoints()
        {
            int points = 0;
            foreach(Achievement currentAchievement in achievements)
            {
                points += currentAchievement.points;
            }
            return points;
        }

        /// <summary>
        /// Ascending by ordering. List.Sort is not stable, so equal orderings may come out in any
        /// order.
        /// </summary>
        private int SortAchievementByOrder(Achievement a1, Achievement a2)
        {
            if (a1.ordering < a2.ordering)
            {
                return -1;
            }
            else if (a1.ordering > a2.ordering)
            {
                return 1;
            }
            return 0;
        }

        /// <summary>
        /// achievements may be the list passed to SetAchievements, so Clear empties the caller's
        /// list too.
        /// </summary>
        public override void Reset()
        {
            if (achievements != null)
            {
                achievements.Clear();
            }

            if (_achievementDictionary != null)
            {
                _achievementDictionary.Clear();
            }

            if (achievementsByLabel != null)
            {
                achievementsByLabel.Clear();
            }
        }

    }

}
