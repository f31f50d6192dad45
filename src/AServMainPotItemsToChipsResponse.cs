/*
 * Carries a single extrachips amount as a long value.
 */
using System;
using IQ;

[Serializable]
public class AServMainPotItemsToChipsResponse : AServData
{
    public long                 extrachips;
}
