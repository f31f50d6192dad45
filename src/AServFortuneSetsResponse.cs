/*
 * Holds FortuneSet entries; FortuneModel.SetFortuneSets keeps only those needing fortune items.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class AServFortuneSetsResponse : AServData
{
    public List<FortuneSet>			list;
}
