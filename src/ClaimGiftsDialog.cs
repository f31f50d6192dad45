using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using IQ.JSON;

/// <summary>
/// Lists up to ten gifts; the player claims them one by one or all at once, and is then taken on to
/// the send gifts dialog.
/// </summary>
public class ClaimGiftsDialog : MonoBehaviour
{
  [Header("UI Analytics Settings")]
  public UIAnalyticsConfig.UILocationIDs AnalyticsLocation;

  [Header("UI Elements")]
  public GameObject ButtonClaimAll;
  public Transform GiftContainer;
  public Text InformationLabel;
  [Header("References")]
  public GameObject GiftSlot;

  [HideInInspector]
  public string[] ClaimGiftMessages1 = new string[]
  {
    "Claimed!",
    "Cash claimed!",
    "Got it!",
    "Mo' money!",
    "More buddies = more cash!"
  };
  [HideInInspector]
  public string[] ClaimGiftMessages2 = new string[]
  {
    "You're popular!",
    "Keep it coming!",
    "In the bank!",
    "Send some back too!",
    "You've got good buddies!"
  };
  [HideInInspector]
  public string[] ClaimGiftMessages3 = new string[]
  {
    "So many buddies!",
    "Wealth acquired!",
    "Amazing streak!",
    "So much money!",
    "Pay day!"
  };

  private ShopDialog _parentShop;
  private CanvasGroup _informationGroup;

  private int _giftsToClaim;
  private int _claimMessageCounter;
  private List<int> _pendingGiftClaims = new List<int>();

  public void BackButtonClicked()
  {
    gameObject.SetActive(false);
  }

	public void CloseButtonClicked()
  {
	  _parentShop.HideDialog();
	}
	
	public void SendCashButtonClicked()
  {
    DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.SendGifts, null, false);
    _parentShop.HideDialog();
  }
	
	public void ClaimAllButtonClicked()
  {
    // Drops repeated taps within one second so only one claim all request is sent.
    if (!ClickGuard.Check(ClickGuard.ButtonIDs.ClaimGiftsClaimAll, 1f))
    {
      return;
    }

    // Build list with all pending gifts
    List<int> _tempAllGifts = new List<int>();
    for (int i = 0; i < PokerIQLogic.Instance.IQFront.giftModel.gifts.Count; i++)
    {
      // Gifts that already have their own claim in flight are left out, so no gift is requested
      // twice.
      if (_pendingGiftClaims.Contains(PokerIQLogic.Instance.IQFront.giftModel.gifts[i].id))
      {
        continue;
      }
      _tempAllGifts.Add(PokerIQLogic.Instance.IQFront.giftModel.gifts[i].id);
    }
    if (_tempAllGifts.Count == 0)
    {
      Debug.LogWarningFormat("ClaimGiftsDialog.ClaimAllButtonClicked (): No Gifts to claim! Maybe they are already being claimed?");
      return;
    }

    SELRANEXAnalytics.SendEventAll(
        "UIEvent",
        new Dictionary<string, object> { { AnalyticsLocation.ToString(), UIAnalyticsConfig.UIActionIDs.ClaimAllGiftsClicked.ToString() },
          { "gifts", _tempAllGifts.Count } },
        false
    );

    int[] _tempArray = _tempAllGifts.ToArray();

    ButtonClaimAll.SetActive(false);
    for (int i = 0; i < GiftContainer.childCount; i++)
    {
      if (GiftContainer.GetChild(i).gameObject.activeSelf)
      {
        ClaimGiftsSlot _tempGiftSlot = GiftContainer.GetChild(i).GetComponent<ClaimGiftsSlot>();
        _tempGiftSlot.ButtonClaim.SetActive(false);
      }
    }
    // Both handlers unsubscribe when either event fires, so each claim all stays subscribed for
    // exactly one response.
    PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftFailedEvent += HandleAcceptGiftFailedEvent;
    PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftSuccessEvent += HandleAcceptGiftSuccessEvent;
    PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGift(_tempArray);
  }

  /// <summary>
  /// Cycles through 1 to 9: claims 1 to 3 take from the first set, 4 to 6 from the second, 7 to 9
  /// from the third, and claim 10 starts over with the first set.
  /// </summary>
  public string GetClaimComment()
  {
    _claimMessageCounter++;
    if (_claimMessageCounter > 9)
    {
      _claimMessageCounter = 1;
    }
    if (_claimMessageCounter <= 3) {
      return ClaimGiftMessages1[Random.Range(0, ClaimGiftMessages1.Length)];
    }
    if (_claimMessageCounter <= 6) {
      return ClaimGiftMessages2[Random.Range(0, ClaimGiftMessages2.Length)];
    }
    return ClaimGiftMessages3[Random.Range(0, ClaimGiftMessages3.Length)];
  }

  /// <summary>
  /// Adds or removes a Gift claim to a list of pending gift claims because of an already pending IQ Request. Gifts in this list won't get accepted after a 
  /// "HandleAcceptGiftSuccessEvent" event has fired.
  /// </summary>
  /// <param name="aGiftID">The id of the gift for the pending claim.</param>
  /// <param name="aIsPending">If set to <c>true</c> a gift is identified as pending. If <c>false</c>, the gift id will be removed from the list of pending gift claims.</param>
  public void ClaimGiftPending(int aGiftID, bool aIsPending)
  {
    if (aIsPending)
    {
      if (!_pendingGiftClaims.Contains(aGiftID))
      {
        _pendingGiftClaims.Add(aGiftID);
      }
    }
    else
    {
      if (_pendingGiftClaims.Contains(aGiftID))
      {
        _pendingGiftClaims.Remove(aGiftID);
      }
    }
  }
  public void ClaimGift(int aGiftID, ClaimGiftsSlot aGiftSlot = null)
  {
    // Each Gift has it's own claim: remove the gift from the pending list right off.
    ClaimGiftPending(aGiftID, false);
    // Only counts down while slots are left to claim, so extra calls after a claim all do not
    // trigger a second "all claimed".
    if (_giftsToClaim > 0)
    {
      _giftsToClaim--;
      // Have all gifts been claimed by now?
      if (_giftsToClaim <= 0)
      {
        // All Gifts have been claimed: update gift list.
        PokerIQLogic.Instance.IQFront.giftListController.RequestGiftList(86400, PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id);
        AllGiftsClaimed();
      }
    }
  }

  public void HandleAcceptGiftSuccessEvent(IQAcceptGiftResponse aResponse)
  {
    // A single-gift response for a slot's own claim belongs to that slot, so the claim all
    // listeners stay subscribed and wait for their own response.
    if (aResponse.gift_ids.Length == 1 && _pendingGiftClaims.Contains(aResponse.gift_ids[0]))
    {
      // Since only one element in the IQAcceptGiftResponse is identical with any of the pending claims, we don't need this one.
      // The request may only contain gifts that have not been accepted yet.
      return;
    }
    PokerIQLogic.Instance.IQFront.giftListController.RequestGiftList(86400, PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().id);

    // Listeners don't get released automatically. Do it right here.
    PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftFailedEvent -= HandleAcceptGiftFailedEvent;
    PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftSuccessEvent -= HandleAcceptGiftSuccessEvent;
    if (aResponse.failed_gift_ids.Length > 0)
    {
      string _tempString = "failed Gift ID" + (aResponse.failed_gift_ids.Length > 1 ? "s: " : ": ");
      for (int i = 0; i < aResponse.failed_gift_ids.Length; i++)
      {
        _tempString += (aResponse.failed_gift_ids[i].ToString() + (i < aResponse.failed_gift_ids.Length - 1 ? ", " : string.Empty));
      }
      Debug.LogWarningFormat("ClaimGiftsDialog.HandleAcceptGiftSuccessEvent (): {0} Gift claim{1} out of a total of {2} failed! ({3})", aResponse.failed_gift_ids.Length, aResponse.failed_gift_ids.Length > 1 ? "s" : string.Empty,
        aResponse.gift_ids.Length + aResponse.failed_gift_ids.Length, _tempString);
    }
    // If any gift failed, the dialog is rebuilt from the refreshed list instead of moving on to
    // sending gifts.
    StartCoroutine(AnimateAllGiftsClaimed(aResponse.failed_gift_ids.Length > 0));
  }

  public void HandleAcceptGiftFailedEvent()
  {
    Debug.LogErrorFormat("ClaimGiftsDialog.HandleAcceptGiftFailedEvent (): Claiming Gifts failed!");

    PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftFailedEvent -= HandleAcceptGiftFailedEvent;
    PokerIQLogic.Instance.IQFront.acceptGiftController.AcceptGiftSuccessEvent -= HandleAcceptGiftSuccessEvent;
  }

  private void ConfigureGiftList()
  {
    ButtonClaimAll.SetActive(true);

    _giftsToClaim = 0;

    // Shows at most ten gifts; the loop also walks existing extra slots so leftovers from an
    // earlier, longer list get hidden.
    int _giftNumber = Mathf.Min(PokerIQLogic.Instance.IQFront.giftModel.gifts.Count, 10);
    int _childCount = GiftContainer.childCount;
    for (int i = 0; i < Mathf.Max(_giftNumber, _childCount); i++)
    {
      ClaimGiftsSlot _giftSlot = null;

      // Only makes new slots when the container has fewer children than gifts to show.
      if (i < _giftNumber && i >= GiftContainer.childCount)
      {
        // Instantiate and initialize new gift slot
        GameObject _giftSlotGameObject = Instantiate(GiftSlot);
        _giftSlotGameObject.transform.SetParent(GiftContainer, false);
        _giftSlot = _giftSlotGameObject.GetComponent<ClaimGiftsSlot>();
      }
      else if (i >= _giftNumber && GiftContainer.GetChild(i) != null)
      {
        // Deactivate slot by default
        GiftContainer.GetChild(i).gameObject.SetActive(false);
      }
      else if (GiftContainer.GetChild(i) != null)
      {
        // Get reference for already instantiated slot
        _giftSlot = GiftContainer.GetChild(i).GetComponent<ClaimGiftsSlot>();
      }

      if (_giftSlot != null && PokerIQLogic.Instance.IQFront.giftModel.gifts[i] != null)
      {
        // Initialize gift slot
        _giftSlot.Init(this, PokerIQLogic.Instance.IQFront.giftModel.gifts[i]);
        _giftsToClaim++;
      }
    }
    if (_giftsToClaim == 0)
    {
      ButtonClaimAll.SetActive(false);
      _informationGroup.alpha = 1.0f;  //this alpha value should be  1.0f 
      InformationLabel.gameObject.SetActive(true);
      InformationLabel.text = "NO GIFTS HERE.\nREMEMBER TO SEND SOME TO YOUR BUDDIES!";
    }
  }

  private IEnumerator AnimateAllGiftsClaimed(bool aResetClaimGiftDialog = false)
  {
    // at this moment we only need to claim all gifts but not requesting new gifts from the server since
    // this has been done in the accepgiftdialog
    _giftsToClaim = 0;

    // Hides slots from last to first, 0.1 s apart, skipping inactive slots and ones already
    // accepted on their own.
    for (int i = GiftContainer.childCount - 1; i >= 0; i--)
    {
      GameObject _slotGO = GiftContainer.GetChild(i).gameObject;
      if (!_slotGO.activeSelf)
      {
        continue;
      }
      ClaimGiftsSlot _slot = _slotGO.GetComponent<ClaimGiftsSlot>();
      if (_slot.GiftAccepted)
      {
        // Don't animate claim if it has been accepted: This can may happen if the user
        // clicks twice and the claim is claimed while the animation is already in process.
        continue;
      }
      _slot.HideSlot();
      yield return new WaitForSeconds(0.1f);
    }
    yield return new WaitForSeconds(2.0f);
    if (aResetClaimGiftDialog)
    {
      Init(_parentShop);
    }
    else
    {
      AllGiftsClaimed();
    }
  }

  private void AllGiftsClaimed()
  {
    // A visible information label means this has already run (or "no gifts" is showing), so it
    // does not run twice.
    if (_informationGroup.alpha > 0.0f)
    {
      return;
    }
    // Waits out the shop's own animation; nothing calls it again, so the player then stays on this
    // dialog.
    if (_parentShop != null && _parentShop.Animating)
    {
      return;
    }
    ButtonClaimAll.SetActive(false);
    // If the dialog is open, moves straight on to sending gifts; otherwise fades in a reminder
    // label.
    if (_parentShop != null && gameObject.activeSelf)
    {
      DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.SendGifts,null, false);
      _parentShop.HideDialog();
    }
    else
    {
      InformationLabel.gameObject.SetActive(true);
      InformationLabel.text = "ALL GIFTS CLAIMED!\nREMEMBER TO SEND SOME TO YOUR BUDDIES, TOO!";
      LeanTween.value(InformationLabel.gameObject, FadeInformationLabel, 0.0f, 1.0f, 1.0f).setEase(LeanTweenType.easeOutQuart);
    }
  }

  private void FadeInformationLabel(float aAlpha)
  {
    _informationGroup.alpha = aAlpha;
  }

  public void Init(ShopDialog aParentShop)
  {
    // The parent and canvas group are stored only on the first call; later calls keep the first
    // shop.
    if (_parentShop == null)
    {
      _parentShop = aParentShop;
      _informationGroup = InformationLabel.GetComponent<CanvasGroup>();
    }
    _pendingGiftClaims.Clear();
    _claimMessageCounter = 0;
    _informationGroup.alpha = 0.0f;

    ConfigureGiftList();
  }
}
