/*
 * Shows or hides the best-in-table animator flag and glow for one seat, using the object's sibling
 * index as the seat slot. The round model's winner event only records the winner, and the
 * highlight is applied later when the UI signals the reveal, so the two events must arrive in that
 * order. Stand-up, leave and reset events turn the highlight off, and an empty slot always forces
 * it off.
 */
using UnityEngine;

public class BestInTableView : MonoBehaviour
{
    public Animator animator;

    public GameObject bestInTableGlow;

    private void Awake()
    {
        // Each of these subscriptions is removed again in OnDestroy; both singletons must exist by
        // the time Awake runs.
        PokerIQLogic.Instance.RoundModel.WinnerEvent += HandleWinnerEvent;
        UIEventManager.Instance.WinnerRevealed += HandleWinnerRevealed;
        PokerIQLogic.Instance.GameModel.PlayerStandUpEvent += HandlePlayerStandUpEvent;
        PokerIQLogic.Instance.GameModel.PlayerLeftEvent += HandlePlayerStandUpEvent; ;
        PokerIQLogic.Instance.GameModel.YouStandUpEvent += HandlePlayerStandUpEvent;
        PokerIQLogic.Instance.GameModel.GameResetEvent += HandleGameResetEvent;

        ToggleBestInTable(false);
    }

    private void HandleGameResetEvent()
    {
        ToggleBestInTable(false);
    }

    private void HandlePlayerStandUpEvent(int aIndex, Player aPlayer)
    {
        // Events for other slots are ignored, so only the view for the departing player's seat
        // clears its glow.
        if (transform.GetSiblingIndex() != aIndex)
            return;
        ToggleBestInTable(false);
    }

    private void ToggleBestInTable(bool show)
    {
        int index = transform.GetSiblingIndex();
        Player player = PokerIQLogic.Instance.GameModel.PlayerAtSlot(index);
        // An empty seat never shows the glow, even when the caller asks for it.
        if (player == null)
        {
            show = false;
        }
        animator.SetBool("PlayerBestInTable", show);
        bestInTableGlow.SetActive(show);
    }

    private void HandleWinnerEvent(System.Collections.Generic.IList<int> aWinnerIndexes, int aWinningHand, global::WinnerCards aWinnerCards, int aWinAmount, int aExtraGold, System.Collections.Generic.List<global::FortuneItemsCount> aExtraItems, int aTotalPotSize, float aRakeAmount, int? aSidepot)
    {
        // A split pot stores -1, which no sibling index can equal, so no seat lights up. Example:
        // winners [2] lights seat 2, and winners [2, 5] lights none.
        if (aWinnerIndexes.Count > 1)
        {
            _lastWinnersIndex = -1;
        }
        else
        {
            _lastWinnersIndex = aWinnerIndexes[0];
        }
    }

    private void HandleWinnerRevealed()
    {
        ToggleBestInTable(_lastWinnersIndex == transform.GetSiblingIndex());
    }

    public void OnDestroy()
    {
        PokerIQLogic.Instance.RoundModel.WinnerEvent -= HandleWinnerEvent;
        UIEventManager.Instance.WinnerRevealed -= HandleWinnerRevealed;
        PokerIQLogic.Instance.GameModel.PlayerStandUpEvent -= HandlePlayerStandUpEvent;
        PokerIQLogic.Instance.GameModel.PlayerLeftEvent -= HandlePlayerStandUpEvent; ;
        PokerIQLogic.Instance.GameModel.YouStandUpEvent -= HandlePlayerStandUpEvent;
        PokerIQLogic.Instance.GameModel.GameResetEvent -= HandleGameResetEvent;
    }

    private int _lastWinnersIndex = -1;
}
