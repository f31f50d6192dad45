/*
 * Bundles the per-seat views with the seat's playerOrder index. The turn timer and hat views are
 * not stored; they are read through player3DAvatarView on each access, so that field must be set
 * before either property is used.
 */
using UnityEngine;

public class PlayerUIMapping
{
    public int playerOrder;
    public DealCardsTableView dealCardsTableView;
    public DealCardsPlayerView dealCardsPlayerView;
    public PhysicalChipStackGroupView physicalChipStackGroupView;
    public PhysicalChipStackView playerBetChipStackView;
    public FlyingChipsGroupView flyingChipsGroupView;
    public UserAvatarView userAvatarView;
    public Player3DAvatarView player3DAvatarView;
    public TableFortuneManager tableFortuneManager;
    public TableWearableManager tableWearableManager;

    public TurnTimeView turnTimeView
    {
        get 
        {
            return player3DAvatarView.TurnTimeView;
        }
    }

    public PlayerAvatarHatView playerAvatarHatView
    {
        get
        {
            return player3DAvatarView.PlayerAvatarHatView;
        }
    }
}
