/*
 * Carries a fortune set id and chips, which FortuneModel.FortuneSetRewardReceived forwards.
 */
using System;
using IQ;

[Serializable]
public class AServFortuneSetRewardReceivedResponse : AServData
{
    public int 						fortunesetid;
    public long						chips;
}
