using System.Collections.Generic;

namespace IQ.JSON
{
    public class GiftInfo
    {
        public IQUserResponse from;
        public IQBundlesResponse.BundleInfo bundle;
        public string type;
        public int id;
        public int created;

#if UNITY_EDITOR || DEBUG
        public override string ToString()
        {
            return string.Format("[GiftInfo]: From: {0}, Bundle: {1}, Type: {2}, ID: {3}",
                from,
                bundle,
                type,
                id);
        }
#endif
    }

    public class IQGiftListResponse : IQData
    {
        public List<GiftInfo> gifts; 
    }
}
