/*
 * Carries the current gold amount as a single int.
 */
using System;
using IQ;

[Serializable]
public class AServOwnGoldResponse : AServData
{
    public int                      current;
}
