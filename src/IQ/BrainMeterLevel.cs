using System.Collections.Generic;

namespace IQ
{
    /// <summary>
    /// A reward level: reaching threshold grants its bundles.
    /// </summary>
    public class BrainMeterLevel
    {
        public int id;
        public int threshold;
        public IList<Bundle> bundles;

        public BrainMeterLevel(int aID, int aThreshold, IList<Bundle> aBundles)
        {
            id = aID;
            threshold = aThreshold;
            bundles = aBundles;
        }
    }
}
