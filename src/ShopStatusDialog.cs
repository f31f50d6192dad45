/*
 * Shows the progress and outcome of a shop purchase: a pending panel first, then a failure panel
 * or a success sequence, after which the dialog dismisses itself. Init records the chip total and
 * whether the bundle's emoticon was already owned, then subscribes to the product manager's
 * success and failure events. On success the bought chip value is stored and the handler picks a
 * follow-up dialog from the bundle id. CashCountdown and CashPileMove run the counting-up chip
 * total and the flying cash pile, and the pile's tween callbacks send the completion event and
 * close the dialog.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class ShopStatusDialog : AbstractPokerDialog
{
    [Header("UI Elements")]
    public GameObject Pending;
    public GameObject Failure;
    public GameObject Success;
    public RectTransform CashPile;
    public Text SuccessCashTotal;

    /// <summary>
    /// Seconds left in the chip count-up; Update does nothing while it is zero or below.
    /// </summary>
    private float _countdownTimer = 0;
    /// <summary>
    /// Chip total read in Init before the purchase, used as the starting value of the count-up.
    /// </summary>
    private long _playerCashBeforePurchase;
    private long _playerPurchaseValue;
    /// <summary>
    /// Captured in Init, before the purchase can grant the emoticon, so the success handler can
    /// tell whether it is new.
    /// </summary>
    private bool _ownsEmoticonBeforePurchase;

    [Header("Settings")]
    public float CountdownTime = 1;
    public float PileMoveTime = 1;
    /// <summary>
    /// Local target of the cash pile tween; Init may replace it with the 4:3 or phone value.
    /// </summary>
    private Vector2 _pileDestination = new Vector2(1065, 618);
    private Vector2 _pileDestination43 = new Vector2(724, 618);
    private Vector2 _pileDestinationPhone = new Vector2(800, 500);

    public override DialogUIControllerActual.DialogsAvailable DialogType { get { return DialogUIControllerActual.DialogsAvailable.ShopStatus; } }

    void Update()
    {
        if (_countdownTimer <= 0)
            return;

        _countdownTimer -= Time.deltaTime;

        // Values at or below 0.1 are snapped to zero, so the last update shows the full total and
        // later frames return early. Example: before 1000, purchase 500, CountdownTime 1, timer
        // 0.5 gives 1000 + 500 * 0.5 = 1250.
        if (_countdownTimer <= 0.1f)
            _countdownTimer = 0;

        SuccessCashTotal.text = PokerMisc.FormatChipAmountWithDollarSign((long)(_playerCashBeforePurchase + _playerPurchaseValue * (1 - (_countdownTimer / CountdownTime))));
    }

    public void CashCountdown()
    {
        // Starting the timer is all that is needed; Update then counts the displayed total up over
        // CountdownTime seconds.
        _countdownTimer = CountdownTime;
    }

    public void CashPileMove()
    {
        // Three tweens run at once: the pile shrinks to nothing, tilts to -10 degrees over 60% of
        // the time, and slides to _pileDestination.
        LeanTween.scale(CashPile.gameObject, Vector3.zero, PileMoveTime)
                .setEase(LeanTweenType.easeInCubic);
        int rotId = LeanTween.rotate(CashPile, -10, PileMoveTime * 0.6f).setEase(LeanTweenType.easeOutQuart).id;
        int moveId = LeanTween.moveLocal(CashPile.gameObject, _pileDestination, PileMoveTime).setEase(LeanTweenType.easeOutQuart).id;
        LTDescr rotDescr = LeanTween.description(rotId);
        // The rotation ends first, so the completion event fires before the slide ends and the
        // dialog is dismissed.
        if (rotDescr != null)
            rotDescr.setOnComplete(TriggerInfoFlash);
        LTDescr moveDescr = LeanTween.description(moveId);
        if (moveDescr != null)
            moveDescr.setOnComplete(CashPileDone);
    }

    private void HandlePurchaseFailedEvent(string aError, string aSource)
    {
        // On failure the completion event is sent with false and the failure panel stays up for
        // one second before dismissal.
        UIEventManager.Instance.FireShopStatusCompleted(false);
        Pending.SetActive(false);
        Failure.SetActive(true);

        StartCoroutine(HideDialogAfterFailure());
    }

    private void HandlePurchaseSuccessEvent(IQ.Bundle aBundle, string aSource)
    {
        // Stored for both the count-up in Update and the chip amount passed to the claim dialogs.
        _playerPurchaseValue = PokerBundleManager.Instance.GetBundleChips(aBundle, true);

        if (aBundle.id.Contains("dollar_bundle"))
        {
            string emoticonAssetName = string.Empty;
            bool bundleContainsEmoticon = false;
            // Takes the first product whose lower-cased name contains "emoticon"; the asset name
            // stays empty unless it also contains "tongueout" or "clapping".
            foreach (IQ.Bundle.BundleProductInfo product in aBundle.products)
            {
                if (product.product.name.ToLower().Contains("emoticon"))
                {
                    if (product.product.name.ToLower().Contains("tongueout"))
                        emoticonAssetName = "EmoticonTongueOut";
                    else if (product.product.name.ToLower().Contains("clapping"))
                        emoticonAssetName = "EmoticonClapping";

                    bundleContainsEmoticon = true;
                    break;
                }
            }
            // The special emoticon animation is chosen only when the emoticon was not owned
            // before; a dollar bundle holding an owned emoticon gets the plain chip animation.
            if (!_ownsEmoticonBeforePurchase && bundleContainsEmoticon)
            {
                SELRANEX.Debug.Log("Player bought bundle which contained emoticon " + emoticonAssetName + " and didn't have it already. Show new emoticon unlocked animation");
                StartCoroutine(HideDialogAfterSuccessEmoticon());
            }
            else
                StartCoroutine(HideDialogAfterSuccess());
        }
        else if (aBundle.id.Contains("emoticon_pack"))
            StartCoroutine(HideDialogAfterSuccessEmoticon());
        else
            DismissDialog();
    }

    private void TriggerInfoFlash()
    {
        // Sent with true when the pile rotation finishes, in contrast to the false sent by the
        // failure handler.
        UIEventManager.Instance.FireShopStatusCompleted(true);
    }

    private void CashPileDone()
    {
        DismissDialog();
    }
    
    IEnumerator HideDialogAfterSuccess()
    {
        // Polls every 0.2 seconds until the inherited Animating flag clears, so the claim dialog
        // does not open while this one is still animating.
        while (Animating)
            yield return new WaitForSeconds(0.2f);

        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ClaimChipsAnimation, new ClaimChipsAnimationParameters(_playerPurchaseValue));
        DismissDialog();
    }

    IEnumerator HideDialogAfterSuccessEmoticon()
    {
        while (Animating)
            yield return new WaitForSeconds(0.2f);

        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ClaimChipsSpecial, new ClaimChipsSpecialParameters(_playerPurchaseValue, ClaimChipsSpecialParameters.AnimationIndex.EmoticonBundle));
        DismissDialog();
    }

    IEnumerator HideDialogAfterFailure()
    {
        yield return new WaitForSeconds(1);
        DismissDialog();
    }

    /// <summary>
    /// Empty override: showing needs no work beyond Init.
    /// </summary>
    public override void ShowDialog()
    {

    }

    public override void HideDialog()
    {

    }

    /// <summary>
    /// aParams must be a ShopStatusDialogParams with a Bundle, or the cast or the loop over
    /// products fails.
    /// </summary>
    public override void Init(PokerDialogParameters aParams = null)
    {
        ShopStatusDialogParams p = (ShopStatusDialogParams)aParams;

        if (MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A4_3)
            _pileDestination = _pileDestination43;

        // Checked after the aspect test, so on a phone the phone destination wins even on a 4:3
        // screen.
        if (MasterUIController.Device == MasterUIController.Devices.PHONE)
            _pileDestination = _pileDestinationPhone;

        UIEventManager.Instance.FireShopStatusPending();

        _playerCashBeforePurchase = PokerIQLogic.Instance.PlayerModel.OwnChipsTotal;

        string emoticonAssetName = string.Empty;
        bool bundleContainsEmoticon = false;
        foreach (IQ.Bundle.BundleProductInfo product in p.Bundle.products)
        {
            if (product.product.name.ToLower().Contains("emoticon"))
            {
                if (product.product.name.ToLower().Contains("tongueout"))
                    emoticonAssetName = "EmoticonTongueOut";
                else if (product.product.name.ToLower().Contains("clapping"))
                    emoticonAssetName = "EmoticonClapping";
            
                bundleContainsEmoticon = true;
                break;
            }
        }
        if (bundleContainsEmoticon)
        {
            // Ownership is tested by looking up the emoticon item from its asset name and
            // searching the player's owned emoticon items for it.
            int emoticonId = PokerIQLogic.Instance.FortuneModel.GetEmoticonIDByAssetName(emoticonAssetName);
            _ownsEmoticonBeforePurchase = PokerIQLogic.Instance.PlayerModel.OwnEmoticonItems().Contains(PokerIQLogic.Instance.FortuneModel.GetEmoticonByID(emoticonId));
            SELRANEX.Debug.Log("Emoticon " + emoticonAssetName + " is available.");
        }
        else
            SELRANEX.Debug.Log("No emoticon is available in bundle " + p.Bundle.id);

        // Subscribed here and removed in OnDestroy, so the handlers stay live for the dialog's
        // whole lifetime.
        PokerIQLogic.Instance.IQFront.productManager.PurchaseSuccessEvent += HandlePurchaseSuccessEvent;
        PokerIQLogic.Instance.IQFront.productManager.PurchaseFailedEvent += HandlePurchaseFailedEvent;

        // Start state: only the pending panel is visible.
        Pending.SetActive(true);
        Success.SetActive(false);
        Failure.SetActive(false);
    }

    void OnDestroy()
    {
        PokerIQLogic.Instance.IQFront.productManager.PurchaseSuccessEvent -= HandlePurchaseSuccessEvent;
        PokerIQLogic.Instance.IQFront.productManager.PurchaseFailedEvent -= HandlePurchaseFailedEvent;
    }
}
