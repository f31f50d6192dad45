/*
 * Defines the daily challenge messages: an empty request, a response listing each challenge's key,
 * parameter, counters, finished and claimed flags and chip reward, plus the remaining seconds and
 * a major flag, and a claim request by key with success and failure replies.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServDailyChallengesRequest : AServData
{
}

[Serializable]
public class AServDailyChallengesResponse : AServData
{
    [Serializable]
    public class DailyChallengeInfo
    {
        public string key;
        public int param;
        public int times;
        public int counter;
        public bool finished;
        public bool claimed;
        public int chipreward;
    }

    public List<DailyChallengeInfo> list;
    public int secondsleft;
    public bool major;
}

[Serializable]
public class AServClaimDailyChallengeRewardRequest : AServData
{
    public string key;
}

[Serializable]
public class AServClaimDailyChallengeRewardSuccessResponse : AServData
{
    public string key;
    public int chipreward;
}

[Serializable]
public class AServClaimDailyChallengeRewardFailedResponse : AServData
{
    public string reason;
}
