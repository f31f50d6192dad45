using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A seat's avatar at the table: profile picture, wealth frame, turn timer, emoticon and the
/// animator poses for turn, call, check, raise, fold and all-in.
/// </summary>
public class Player3DAvatarView : MonoBehaviour
{
    [Header("References")]
    public Animator AvatarAnimator;
    public RawImage AvatarPicture;
    public WealthStatusFrame WealthFrame;
    public TurnTimeView TurnTimeView;
    public PlayerAvatarHatView PlayerAvatarHatView;
    public PlayerAvatarEmoticonView PlayerAvatarEmoticonView;

    public void SetPlayerAvatarTexture(Texture2D aTexture)
    {
        AvatarPicture.texture = aTexture;
    }

    public void SetWealthStatusFrame(long aWealth)
    {
        WealthFrame.InitWithWealth(aWealth);
    }

    /// <summary>
    /// Used while the seat's IQ player is not loaded: the frame of the highest wealth status in
    /// the user's stats, or the default frame when no stats are known.
    /// </summary>
    public void SetWealthStatusFrameByPlayerID(int aPlayerID)
    {
        AServAnyUserStatsResponse.Stats stats = PokerIQLogic.Instance.BuddyModel.GetAnyUserStats(aPlayerID);
        if (stats == null)
        {
            WealthFrame.InitWithIndex();
            return;
        }
        WealthFrame.InitWithIndex(stats.highestwealthstatus, stats.highestwealthstatusstars);
    }

    public void SetPlayerTurn(bool aTurn)
    {
        AvatarAnimator.SetBool("Turn", aTurn);
    }

    public void SetPlayerAllIn(bool aAllIn)
    {
        AvatarAnimator.SetBool("AllIn", aAllIn);
    }

    public void SetPlayerFold()
    {
        AvatarAnimator.SetTrigger("Fold");
    }

    public void TriggerPlayerCall()
    {
        AvatarAnimator.SetTrigger("Call");
    }

    public void TriggerPlayerCheck()
    {
        AvatarAnimator.SetTrigger("Check");
    }

    public void TriggerPlayerRaise()
    {
        AvatarAnimator.SetTrigger("Raise");
    }
}
