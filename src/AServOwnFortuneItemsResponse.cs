/*
 * OwnFortune itself derives from AServData and pairs a fortune id with an amount; the response
 * lists them.
 */
using System;
using System.Collections.Generic;
using IQ;

[Serializable]
public class OwnFortune : AServData
{
    public int						id;
    public int						amount;
}

[Serializable]
public class AServOwnFortuneItemsResponse : AServData
{
    public List<OwnFortune>			list;
}
