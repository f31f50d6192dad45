/*
 * Bundles the local player's button, banner and raise slider views.
 */
using UnityEngine;

public class OwnPlayerUIMapping
{
    public OwnPlayerButtonsView ownPlayerButtonsView;
    public OwnPlayerActionBannerGroupView ownPlayerActionBannerGroupView;
    public RaiseSliderView raiseSliderView;
}
