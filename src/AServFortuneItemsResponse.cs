/*
 * Holds Fortune definitions, the list type FortuneModel.SetFortunes can store.
 */
using System.Collections.Generic;
using System;
using IQ;

[Serializable]
public class AServFortuneItemsResponse : AServData
{
	public List<Fortune>			list;
}
