/*
 * Shows the buy-in or rebuy choice for a poker table and passes the chosen chip amount back
 * through the ChipsSelectedEvent callback of its BuyInParameters. Init reads the parameters and
 * works out the minimum and maximum amount from the room limits and the player's chips. It then
 * fills the labels and builds a list of amounts that the whole-number slider indexes into, and
 * BuyInSliderUpdated turns a slider index into SelectedBuyInAmount. In rebuy mode (RebuySeconds
 * above zero), a countdown started from AnimateDialogCleanup hides the dialog when it runs out,
 * and HideDialog stands the player up unless Go was clicked.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

using SELRANEX;

//-----------------------------------------
// Class implements the Buy In Dialog.
//
// It asks the player how much money she
// wants to buy in at a poker table.
//-----------------------------------------
public class BuyInDialog : AbstractPokerDialog
{
	#region Public Members

	public override DialogUIControllerActual.DialogsAvailable DialogType { get { return DialogUIControllerActual.DialogsAvailable.BuyIn; } }

	/// <summary>
	/// Subtitle colour used when the player's chips are below the room minimum.
	/// </summary>
	[Header("Settings")]
	public Color32 NotEnoughChipsColor;

	[Header("UI Elements")]
	public TextMeshProUGUI TierTitle;
	public Text	Subtitle;
	public Text PlayerChipsField;
	public Text MinChipsField;
	public Text MaxChipsTitleField;
	public Text MaxChipsField;
    public Text RoomMaxChipsTitleField;
    public Text RoomMaxChipsField;
    public Text SelectedChipsField;
	public Text RebuyTimerField;
	public Button ButtonOK;
	public Button ButtonShop;
	public GameObject BuyInBubble;
	public Slider BuyInSlider;
	public Image HandleImage;

	[Header("References")]
	public Sprite HandleEnabled;
	/// <summary>
	/// Init puts this sprite on the slider handle when the slider should look inactive, and later
	/// compares the handle sprite with it to choose the starting position.
	/// </summary>
	public Sprite HandleDisabled;

	#endregion Public Members

	//-----------------------------------------------------------------------
	// METHOD:	Shop Button Clicked
	//-----------------------------------------------------------------------
	public void ShopButtonClicked()
	{
	    //-- Players below wealth index 3 are offered the Dollar Bundle separately.
	    int playerWealthIndex = PokerIQLogic.Instance.FortuneModel
	        .GetWealthIndex(PokerIQLogic.Instance.IQFront.playersModel.GetOwnUser().Score);
	    if (playerWealthIndex >= 3) {
	        //-- Bundle not available
            DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Shop, null, false);
	    }
	    else {
	        //-- Bundle Available
	        PokerBundleManager.BundleIDKeys singleProductKey =
	                    PokerBundleManager.BundleIDKeys.DOLLAR_BUNDLE_XS_MORE_20;

	        DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.ShopSingleProduct,
	                new ShopSingleProductParameters(singleProductKey, null), false);
	    }
        // Leaving for the shop counts as leaving without Go, so in rebuy mode HideDialog also
        // stands the player up.
        HideDialog();
	}

	//-----------------------------------------------------------------------
	// METHOD:	Close Button Clicked
	//-----------------------------------------------------------------------
	public void CloseButtonClicked()
	{
        HideDialog();
	}

	//-----------------------------------------------------------------------
	// METHOD:	Go Button Clicked
	//-----------------------------------------------------------------------
	public void GoButtonClicked()
	{
        // The callback is optional; when it is null, no amount is passed on and the dialog still
        // closes.
        if (null != _buyInParameters.ChipsSelectedEvent)
        {
            _buyInParameters.ChipsSelectedEvent(SelectedBuyInAmount);
        }

	    // Must be set before HideDialog, which in rebuy mode stands the player up unless this flag
	    // is true.
	    _goClicked = true;
        HideDialog();
	}

    //
    // The list of blind values corresponding to our slider positions
    //
    private List<long> _sliderValues;

    //-----------------------------------------------------------------------
    // METHOD:	Buy In Slider Updated
    //-----------------------------------------------------------------------
    public void BuyInSliderUpdated()
    {
        // With exactly the minimum, Init puts the slider on its last entry, which is one above the
        // minimum; returning here keeps SelectedBuyInAmount at the minimum that Init set.
        if (_buyInParameters.PlayerChips == _buyInParameters.RoomMinimum) {
            // Prevent pointless calculations and updates.
            return;
        }

        // Null until Init has built the list, so slider changes before that are ignored.
        if (null == _sliderValues) {
            return;
        }

        // The slider runs in whole numbers from 0 to the list's last index, so the cast value is a
        // valid index; position 0 gives the minimum buy-in.
        Int32 sliderValue = (Int32)BuyInSlider.value;
        long chipValue = _sliderValues[sliderValue];

        SelectedChipsField.text = PokerMisc.FormatChipAmountWithDollarSign(chipValue);
        SelectedBuyInAmount = chipValue;
    }


	//-----------------------------------------------------------------------
	// METHOD:	Handle You Stand Up Event
	//-----------------------------------------------------------------------
	void HandleYouStandUpEvent(int aIndex, Player aPlayer)
	{
	    // Also removed in HideDialog; removing a handler that is no longer attached does nothing
	    // in C#.
	    PokerIQLogic.Instance.GameModel.YouStandUpEvent -= HandleYouStandUpEvent;

		if (null != _rebuyCoroutine)
		{
			// Stops the countdown so it cannot call HideDialog a second time.
			StopCoroutine(_rebuyCoroutine);
		}

        HideDialog();
	}

	//-----------------------------------------------------------------------
	// METHOD:	Rebuy Timer
	//-----------------------------------------------------------------------
	private IEnumerator RebuyTimer()
	{
		// Counts down one second per step and updates the label after each wait; for example, 9
		// shows 8, 7 … 0 over nine seconds and then hides the dialog.
		int _countdown = _rebuySeconds;
		while (_countdown > 0)
		{
			yield return new WaitForSeconds(1);
			_countdown--;
			RebuyTimerField.text = "STANDING UP IN: " + _countdown;
		}

        HideDialog();
		yield return null;
	}

	//-----------------------------------------------------------------------
	// METHOD:	Animate Dialog Cleanup
	//-----------------------------------------------------------------------
	override protected void AnimateDialogCleanup ()
	{
		base.AnimateDialogCleanup ();

		// The countdown starts only when RemoveSelf is false and rebuy time remains; a
		// RebuySeconds of 1 leaves _rebuySeconds at 0, so no timer runs.
		if (!RemoveSelf)
		{
			if (_rebuySeconds > 0)
			{
				// Kept in a field so HandleYouStandUpEvent can stop it.
				_rebuyCoroutine = RebuyTimer();
				StartCoroutine(_rebuyCoroutine);
			}
		}
	}

    //-----------------------------------------------------------------------
    // METHOD:	HideDialog
    //-----------------------------------------------------------------------
    public override void HideDialog()
    {
        // While Animating is true the call is ignored entirely, including the rebuy stand-up, so a
        // click or countdown end at that moment has no effect.
        if (Animating)
        {
            return;
        }

		if (_rebuyMode)
		{
		    PokerIQLogic.Instance.GameModel.YouStandUpEvent -= HandleYouStandUpEvent;
			if (!_goClicked)
			{
				// Any exit other than Go (close, shop or timeout) stands the player up.
				PokerIQLogic.Instance.GameController.StandUp();
			}
		}

		base.HideDialog();
    }

	//-----------------------------------------------------------------------
	// METHOD:	Init
	//-----------------------------------------------------------------------
	public override void Init(PokerDialogParameters aParams = null)
	{
		base.Init(aParams);

		// The direct cast throws for any other parameters type, so callers must pass
		// BuyInParameters.
		BuyInParameters p = (BuyInParameters)aParams;

		_buyInParameters = p;

		_rebuyMode = (p.RebuySeconds > 0);
		RebuyTimerField.gameObject.SetActive(_rebuyMode);

		if (_rebuyMode)
		{
			// One second less than requested; for example, RebuySeconds 10 shows 9 and counts nine
			// seconds.
			_rebuySeconds = p.RebuySeconds - 1;
			RebuyTimerField.text = "STANDING UP IN: " + _rebuySeconds;
			TierTitle.text = "REBUY";
			Subtitle.text = "SELECT YOUR REBUY AMOUNT FOR ";
            PokerIQLogic.Instance.GameModel.YouStandUpEvent += HandleYouStandUpEvent;
		}
		else
		{
			Subtitle.text = "SELECT YOUR BUY IN AMOUNT FOR ";
		}

		PlayerLocation playerLocationData = PokerIQLogic.Instance.LobbyModel.GetPlayerLocation(PokerIQLogic.Instance.GameModel.PlayerLocation);
		Level levelData = PokerIQLogic.Instance.LobbyModel.GetLevel( PokerIQLogic.Instance.GameModel.Level);

		// The location and tier names are wrapped in a rich-text colour tag; later branches
		// rebuild the subtitle around this same string.
		string tierString = "<color=#FFEE99>" + playerLocationData.name.ToUpper() +  " " + levelData.tiername.ToUpper() + "</color>";
		Subtitle.text += tierString;

		PlayerChipsField.text = PokerMisc.FormatChipAmountWithDollarSign(p.PlayerChips);

		MinBuyInAmount = p.RoomMinimum;
		// A RoomMaximum of 0 means no limit, and the player's chips become the maximum; for
		// example, 5000 chips with no limit gives a range up to 5000 and the label NO LIMIT.
		MaxBuyInAmount = (0 == p.RoomMaximum) ? p.PlayerChips : p.RoomMaximum;

		MinChipsField.text = PokerMisc.FormatChipAmountWithDollarSign(MinBuyInAmount);
        MaxChipsField.text = (p.RoomMaximum == 0) ? "NO LIMIT" : PokerMisc.FormatChipAmountWithDollarSign(MaxBuyInAmount);

		// Chips from the minimum up to just below the room maximum put the room maximum on its own
		// label and make the chips the slider's top. Chips at or above the room maximum, or any
		// amount with no limit, skip both branches.
		if (p.PlayerChips < MaxBuyInAmount && p.PlayerChips >= MinBuyInAmount)
		{
			RoomMaxChipsTitleField.gameObject.SetActive(true);
			RoomMaxChipsField.gameObject.SetActive(true);
            RoomMaxChipsField.text = (p.RoomMaximum == 0) ? "NO LIMIT" : PokerMisc.FormatChipAmountWithDollarSign(MaxBuyInAmount);

			MaxBuyInAmount = p.PlayerChips;
			MaxChipsTitleField.text = "YOUR MAX";
			MaxChipsField.text = PokerMisc.FormatChipAmountWithDollarSign(MaxBuyInAmount);
			if (p.PlayerChips == MinBuyInAmount)
			{
				// Raised by one so the range is not empty; the last slider entry becomes the
				// minimum plus one.
				MaxBuyInAmount++;
				if (_rebuyMode)
				{
					Subtitle.text = "YOU HAVE THE MINIMUM REBUY AMOUNT FOR " + tierString;
				}
				else
				{
					Subtitle.text = "YOU HAVE THE MINIMUM BUY IN AMOUNT FOR " + tierString;
				}
				HandleImage.sprite = HandleDisabled;
			}
		}
		else if (p.PlayerChips < MinBuyInAmount)
		{
			Subtitle.text = "YOU NEED MORE CASH TO JOIN " + tierString;
			Subtitle.color = NotEnoughChipsColor;
			HandleImage.sprite = HandleDisabled;

			// Keeps the maximum above the minimum, so the list ends on a value other than the
			// minimum even though the player cannot buy in.
			MaxBuyInAmount = (long)Mathf.Max(MaxBuyInAmount, MinBuyInAmount + 1);
		}

		SelectedBuyInAmount = MinBuyInAmount;
		SelectedChipsField.text = PokerMisc.FormatChipAmountWithDollarSign(SelectedBuyInAmount);

        //-- Assemble the list of slider values. The maximum value we can achieve is whatever
        // the player has, or the poker room maximum.
        _sliderValues = new List<long>();
        _sliderValues.Add(MinBuyInAmount);
		// Entry i sits at (i/100)^2 of the range, so low amounts get finer steps. For example,
		// with a minimum of 1000 and a maximum of 101000, i = 10 gives 2000 and i = 50 gives 26000
		// before SteppedChipAmount, and i = 100 takes the maximum exactly.
		for (int i = 1; i <= 100; ++i) {
	        float exp = (i / 100.0f);
	        exp *= exp;
	        long sliderPoint = (i < 100) ? PokerMisc.SteppedChipAmount((long)(MinBuyInAmount + ((MaxBuyInAmount - MinBuyInAmount) * exp))) : MaxBuyInAmount;
		    // Only values that differ from the last entry are kept, so amounts that step to the
		    // same value share one position; the list holds at most 101 entries.
		    if (sliderPoint != _sliderValues[_sliderValues.Count - 1]) {
                _sliderValues.Add(sliderPoint);
	        }
	    }

	    // Configure the slider to suit the list.
        int numberOfPositions = _sliderValues.Count;
		BuyInSlider.wholeNumbers = true;
		BuyInSlider.minValue = 0;
		BuyInSlider.maxValue = numberOfPositions - 1;
		// A disabled handle means exactly the minimum (start at the last position) or too few
		// chips (start at the first).
		if (HandleImage.sprite == HandleDisabled)
		{
			BuyInSlider.value = (p.PlayerChips == MinBuyInAmount) ? BuyInSlider.maxValue : BuyInSlider.minValue;
		}
		else
		{
			// Otherwise the slider starts at the middle index, rounded; for example, 41 entries
			// give index 20.
			BuyInSlider.value = (p.PlayerChips == MinBuyInAmount) ? BuyInSlider.maxValue : Mathf.Round ((BuyInSlider.maxValue - BuyInSlider.minValue) / 2);
		}

		// The slider works only with more chips than the room minimum, OK needs at least the
		// minimum, and the shop button shows exactly when OK is hidden.
		BuyInSlider.enabled = p.PlayerChips > p.RoomMinimum;

		BuyInBubble.SetActive(p.PlayerChips > p.RoomMinimum);
		ButtonOK.gameObject.SetActive(p.PlayerChips >= p.RoomMinimum);
		ButtonShop.gameObject.SetActive(p.PlayerChips < p.RoomMinimum);
	}


	private BuyInParameters _buyInParameters;
	private bool _rebuyMode = false;
	private int _rebuySeconds;
	private long MinBuyInAmount;
	/// <summary>
	/// Top of the slider range: the room maximum, the player's chips, or one above the minimum in
	/// the edge cases of Init.
	/// </summary>
	private long MaxBuyInAmount;
	private long SelectedBuyInAmount = 0;
	private IEnumerator _rebuyCoroutine;
	private bool _goClicked;
}
