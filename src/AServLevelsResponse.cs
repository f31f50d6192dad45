/*
 * Holds a list of Level entries and nothing else.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServLevelsResponse : AServData
{
    public List<Level>				list;
}
