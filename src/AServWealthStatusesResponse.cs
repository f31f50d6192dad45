/*
 * Lists wealth statuses with a wealth limit, star limits, multipliers and rewards; FortuneModel
 * finds a player's status and star by comparing wealth against wealthlimit and starlimits.
 */
using System;
using System.Collections.Generic;
using IQ;
using SELRANEX;

[Serializable]
public class AServWealthStatusesResponse : AServData
{
    [Serializable]
    public class WealthStatus
    {
        public string name;
        public string description;
        public long wealthlimit;
        public List<long> starlimits;
        public int chipmultiplier;
        public int bundleoffset;
        public int vanityitemid;
        public long chipreward;
    }
    
    public List<WealthStatus> list;
}
