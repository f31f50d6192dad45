/*
 * Holds GoldItem entries, the type that FortuneModel.SetGoldItems stores.
 */
using System.Collections.Generic;
using System;
using IQ;

[Serializable]
public class AServGoldItemsResponse : AServData
{
    public List<GoldItem>			list;
}
