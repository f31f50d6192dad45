using System.Collections.Generic;
using System.Linq;
using IQ.JSON;

namespace IQ
{
    /// <summary>
    /// Builds the reward levels, in level order, with their bundles resolved through the bundle
    /// model.
    /// </summary>
    public class IQRewardsController : ServerController
    {
        public IQRewardsController(IQFront aIQ) : base(aIQ)
        {
        }

        public override void DataReceived(Data aData)
        {
            IQRewardsResponse response = (IQRewardsResponse)aData;

            IList<BrainMeterLevel> levels = new List<BrainMeterLevel>();
            // RewardModel uses a level number as the index, so the levels go in by level.
            foreach (IQRewardsResponse.RewardInfo reward in response.list.OrderBy(x => x.level))
            {
                IList<Bundle> bundles = new List<Bundle>();
                if (reward.bundles != null)
                {
                    foreach (string bundleID in reward.bundles)
                    {
                        Bundle bundle = IQ.bundleModel.GetBundle(bundleID);
                        if (bundle != null)
                            bundles.Add(bundle);
                    }
                }
                levels.Add(new BrainMeterLevel(reward.id, reward.threshold, bundles));
            }

            IQ.rewardModel.SetLevels(levels);
        }
    }
}
