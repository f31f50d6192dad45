/*
 * Lists owned vanity item ids as plain integers.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServOwnVanityItemsResponse : AServData
{
    public List<int>				list;
}
