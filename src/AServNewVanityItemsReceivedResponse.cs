/*
 * Lists newly received vanity item ids as plain integers.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServNewVanityItemsReceivedResponse : AServData
{
    public List<int>				list;
}
