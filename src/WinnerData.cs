/*
 * Holds one pot's result, and CombineWinnerData walks a list of results in order, grouping
 * neighbours into CombinedWinnerData. A new group starts at the first entry and wherever an entry
 * differs from the one just before it. Each group sums the winnings per slot and keeps its source
 * entries, and its first entry supplies the group's cards and hand.
 */
using System.Collections.Generic;

public class WinnerData
{
    public int? sidepot;
    public IList<int> indexes;
    public int hand;
    public WinnerCards cards;
    public int amount;
    public int totalamount;
    public float rake;
    public int extragold;
    public List<FortuneItemsCount> extraitems;

    public static List<CombinedWinnerData> CombineWinnerData(List<WinnerData> aWinnerData)
    {
        List<CombinedWinnerData> combinedWinnerData = new List<CombinedWinnerData>();
        WinnerData sampleWinnerData = null;
        // This first item is replaced on the first pass, because sampleWinnerData starts null, and
        // it is never added to the result.
        CombinedWinnerData combinedWinnerDataItem = new CombinedWinnerData();
        foreach (WinnerData data in aWinnerData)
        {
            // A new group starts when the hand differs, or when the previous cards are set and not
            // equal. Example: hands 5, 5, 3 give two groups. If the previous entry's cards are
            // null, only the hand decides.
            if (sampleWinnerData == null ||
                ((sampleWinnerData.cards != null && !sampleWinnerData.cards.Equals(data.cards) ||
                (sampleWinnerData.hand != data.hand))))
            {
                
                combinedWinnerDataItem = new CombinedWinnerData();
                combinedWinnerData.Add(combinedWinnerDataItem);
            }
            foreach (int index in data.indexes)
            {
                // Example: slot 2 winning 100 in one pot and 40 in a matching pot in the same
                // group ends with 140.
                if (!combinedWinnerDataItem.userdict.ContainsKey(index))
                {
                    combinedWinnerDataItem.userdict[index] = 0;
                }
                combinedWinnerDataItem.userdict[index] += data.amount;
            }
            combinedWinnerDataItem.originalwinnerdataList.Add(data);
            sampleWinnerData = data;
        }
        return combinedWinnerData;
    }
}

public class CombinedWinnerData
{
    public Dictionary<int, int> userdict; //slot, amount
    public List<WinnerData> originalwinnerdataList;
    /// <summary>
    /// Needs at least one entry; every group CombineWinnerData returns gets an entry as soon as it
    /// is created.
    /// </summary>
    public WinnerCards cards => originalwinnerdataList[0].cards;

    public CombinedWinnerData()
    {
        userdict = new Dictionary<int, int>();
        originalwinnerdataList = new List<WinnerData>();
    }

    public int hand
    {
        get
        {
            return originalwinnerdataList[0].hand;
        }
    }
    
    public WinnerData mainpotwinnerdata
    {
        get
        {
            foreach (WinnerData w in originalwinnerdataList)
            {
                // The main pot is the entry with no side-pot number; the result is null when the
                // group holds only side pots.
                if (w.sidepot == null)
                {
                    return w;
                }
            }
            return null;
        }
    }


}
