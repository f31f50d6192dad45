/*
 * Sums and resets the seat stacks in PhysicalChipStackViews. The total includes every stack,
 * visible or not, and ResetView clears each stack's count, scale and position.
 */
using UnityEngine;

/// <summary>
/// All bet stacks of the table, indexed by seat order.
/// </summary>
public class PhysicalChipStackGroupView : MonoBehaviour
{
    public PhysicalChipStackView[] PhysicalChipStackViews;

    public long GetTotalAmountOfChipsInChipStacks()
    {
        long total = 0;
        foreach (PhysicalChipStackView chipStackView in PhysicalChipStackViews)
        {
            // An empty stack adds zero.
            total += chipStackView.chipCount;
        }
        return total;
    }

    [ContextMenu("ResetView")]
    public void ResetView()
    {
        foreach (PhysicalChipStackView chipStackView in PhysicalChipStackViews)
        {
            chipStackView.ResetView();
        }
    }
}
