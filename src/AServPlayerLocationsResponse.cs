/*
 * Holds a list of PlayerLocation entries and nothing else.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServPlayerLocationsResponse : AServData
{
    public List<PlayerLocation>			list;
}
