/*
 * Holds VanityItem definitions, which FortuneModel.SetVanityItems sorts and splits by itemtype.
 */
using System.Collections.Generic;
using System;
using IQ;
using SELRANEX;

[Serializable]
public class AServVanityItemsResponse : AServData
{
	public List<VanityItem>			list;
}
