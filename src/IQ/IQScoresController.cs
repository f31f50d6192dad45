/*
 * RequestScores sends a single "scores" message. Every list in the reply is first turned into
 * players through the players model, then stored by its type in the current or the previous score
 * model.
 */
using System.Collections.Generic;
using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Requests leaderboards and stores each list of the reply in the score model, or in the
    /// previous score model for the previous round.
    /// </summary>
    public class IQScoresController : ServerController
    {
        public IQScoresController(IQFront aIQ) : base(aIQ)
        {
        }

        public void RequestScores(bool aPrevious, IQScoresRequest.ScoreType aType, int aLimit)
        {
            // The reply can hold several lists, and each list's own previous flag, not aPrevious,
            // picks the model it goes to.
            IQScoresRequest request = new IQScoresRequest(aPrevious, aType, aLimit);
            IQSingleMessage msg = new IQSingleMessage("scores", request);
            IQ.MakeRequest(msg);
        }

        public override void DataReceived(Data aData)
        {
            IQScoresResponse response = (IQScoresResponse)aData;

            foreach (IQScoresResponse.ScoreInfo scoreInfo in response.list)
            {
                // Each list picks its model separately, so one reply can fill both models.
                ScoreModel model = scoreInfo.previous ? IQ.previousScoreModel : IQ.scoreModel;

                // Players are shared with the players model, so a leaderboard entry and the
                // player shown elsewhere are the same object.
                IList<Player> players = new List<Player>();
                // A list with a null entry list still reaches its model, as an empty list.
                if (scoreInfo.list != null)
                {
                    foreach (IQUserResponse user in scoreInfo.list)
                        players.Add(IQ.playersModel.AddPlayer(user, scoreInfo.previous, user.type));
                }

                // The match ignores case, for example "World" becomes "world". A null type becomes
                // an empty string and falls to the default branch.
                switch (scoreInfo.type == null ? string.Empty : scoreInfo.type.ToLower())
                {
                    case "friend":
                    // Both spellings fill the friend list.
                    case "friends":
                        model.SetFriendScores(players, scoreInfo.related_to_rank);
                        break;
                    case "city":
                        model.SetCityScores(players, scoreInfo.related_to_rank);
                        break;
                    case "country":
                        model.SetCountryScores(players, scoreInfo.related_to_rank);
                        break;
                    case "world":
                        model.SetWorldScores(players, scoreInfo.related_to_rank);
                        break;
                    // The hall-of-fame lists are stored without related_to_rank.
                    case "cityhof":
                        model.SetCityHOFScores(players);
                        break;
                    case "countryhof":
                        model.SetCountryHOFScores(players);
                        break;
                    case "worldhof":
                        model.SetWorldHOFScores(players);
                        break;
                    default:
                        // The players of an unknown list have already been added to the players
                        // model, but no score model gets the list.
                        SELRANEX.Debug.LogWarningFormat("Unknown score list type '{0}'. Ignoring list.", SELRANEX.Debug.cat.NETWORK, scoreInfo.type);
                        break;
                }
            }
        }
    }
}
