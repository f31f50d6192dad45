/*
 * Hides the dealer chip on every listed seat view by resetting each view's layout, at Awake and
 * from the context menu.
 */
using UnityEngine;

public class DealerAndBlindChipsGroupView : MonoBehaviour
{
    public DealerAndBlindChipsView[] DealerAndBlindChipsViews;

    private void Awake()
    {
        ForceHideAll();
    }

    [ContextMenu("ForceHideAll")]
    public void ForceHideAll()
    {
        foreach (var dealerAndBlindChipsView in DealerAndBlindChipsViews)
        {
            dealerAndBlindChipsView.ResetLayout();
        }
    }
}
