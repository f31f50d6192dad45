/*
 * Reads the female and male entries of a stats reply and stores them, with the peer average, in
 * the current or previous stats model, as picked by the reply's previous flag.
 */
using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Stores the peer average and the per-gender score and leader of a "stats" reply.
    /// </summary>
    public class IQStatsController : ServerController
    {
        public IQStatsController(IQFront aIQ) : base(aIQ)
        {
        }

        public override void DataReceived(Data aData)
        {
            IQStatsResponse response = (IQStatsResponse)aData;

            // A gender missing from the reply leaves a score of 0 and a null leader.
            int womenIQ = 0;
            int menIQ = 0;
            Player smartestWoman = null;
            Player smartestMan = null;

            foreach (IQStatsResponse.GenderInfo genderInfo in response.genders)
            {
                Player leader = null;
                // Only the first leader entry is used, and it is registered in the players model.
                if (genderInfo.leader != null && genderInfo.leader.Count > 0)
                    leader = IQ.playersModel.AddPlayer(genderInfo.leader[0], response.previous, genderInfo.leader[0].type);

                // The match is exact, so any other value, or a different case, is ignored,
                // although its leader has already been added.
                if (genderInfo.gender == "female")
                {
                    womenIQ = genderInfo.score;
                    smartestWoman = leader;
                }
                else if (genderInfo.gender == "male")
                {
                    menIQ = genderInfo.score;
                    smartestMan = leader;
                }
            }

            // A single flag for the whole reply picks the model, so current and previous stats
            // never mix in one call.
            StatsModel model = response.previous ? IQ.previousStatsModel : IQ.statsModel;
            model.SetStats(response.peer_average_score, womenIQ, menIQ, smartestWoman, smartestMan);
        }
    }
}
