/*
 * Each list of the reply is turned into players through the players model and stored as a country
 * or world list. A null type or any other type is only logged.
 */
using System.Collections.Generic;
using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Stores the country and world lists of a "scoresunauthenticated" reply; a previous
    /// round's list goes to the previous model and is ranked by last round's score.
    /// </summary>
    public class IQScoresUnauthenticatedController : ServerController
    {
        public IQScoresUnauthenticatedController(IQFront aIQ) : base(aIQ)
        {
        }

        public override void DataReceived(Data aData)
        {
            IQScoresUnauthenticatedResponse response = (IQScoresUnauthenticatedResponse)aData;

            foreach (IQScoresUnauthenticatedResponse.ScoreInfo scoreInfo in response.list)
            {
                // Each list picks its model by its own previous flag, so one reply can update both
                // models.
                ScoreUnauthenticatedModel model = scoreInfo.previous ? IQ.previousScoreUnauthenticatedModel : IQ.scoreUnauthenticatedModel;

                IList<Player> players = new List<Player>();
                // A null entry list gives the model an empty list.
                if (scoreInfo.list != null)
                {
                    foreach (IQUserResponse user in scoreInfo.list)
                        players.Add(IQ.playersModel.AddPlayer(user, scoreInfo.previous, user.type));
                }

                // The match ignores case, and a null type falls to the default branch.
                switch (scoreInfo.type == null ? string.Empty : scoreInfo.type.ToLower())
                {
                    case "country":
                        // The previous flag is passed to the model as well as picking it, and it
                        // decides which score the ranking uses.
                        model.SetCountryScores(players, scoreInfo.previous);
                        break;
                    case "world":
                        model.SetWorldScores(players, scoreInfo.previous);
                        break;
                    default:
                        // The players of an ignored list are still in the players model.
                        SELRANEX.Debug.LogWarningFormat("Unknown score list type '{0}'. Ignoring list.", SELRANEX.Debug.cat.NETWORK, scoreInfo.type);
                        break;
                }
            }
        }
    }
}
