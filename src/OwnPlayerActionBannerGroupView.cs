/*
 * Groups three action banners. ShowBanner resets all three before showing the requested one, so a
 * banner shown earlier is cleared first. The Fake methods are context-menu hooks for showing each
 * banner from the inspector.
 */
using UnityEngine;

public class OwnPlayerActionBannerGroupView : MonoBehaviour
{
    public OwnPlayerActionBannerView FoldBannerView;
    public OwnPlayerActionBannerView AllInBannerView;
    public OwnPlayerActionBannerView WaitingBannerView;

    void Start () 
	{
	}

    public void ShowBanner(OwnPlayerActionBannerView aBannerView)
    {
        ResetView();
        aBannerView.Show();
    }

    [ContextMenu("FakeShowFoldBanner")]
    public void FakeShowFoldBanner()
    {
        ShowBanner(FoldBannerView);
    }

    [ContextMenu("FakeShowAllInBanner")]
    public void FakeShowAllInBanner()
    {
        ShowBanner(AllInBannerView);
    }

    [ContextMenu("FakeShowWaitingBanner")]
    public void FakeShowWaitingBanner()
    {
        ShowBanner(WaitingBannerView);
    }

    [ContextMenu("ResetView")]
    public void ResetView()
    {
        // All three fields must be assigned, since each one is reset without a null check.
        FoldBannerView.ResetView();
        AllInBannerView.ResetView();
        WaitingBannerView.ResetView();
    }
}
