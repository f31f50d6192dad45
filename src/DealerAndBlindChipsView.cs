/*
 * Keeps the dealer chip's active state in step with ShowDealerChip; a change to the flag takes
 * effect only when UpdateLayout runs.
 */
using UnityEngine;

public class DealerAndBlindChipsView : MonoBehaviour
{
    public GameObject DealerChip;
    public bool ShowDealerChip;

    private void Start()
    {
    }

    [ContextMenu("UpdateLayout")]
    public void UpdateLayout()
    {
        DealerChip.SetActive(ShowDealerChip);
    }

    [ContextMenu("ResetLayout")]
    public void ResetLayout()
    {
        ShowDealerChip = false;
        UpdateLayout();
    }
}
