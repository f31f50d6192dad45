/*
 * Lists lost vanity item ids as plain integers.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServOldVanityItemsLostResponse : AServData
{
    public List<int>				list;
}
