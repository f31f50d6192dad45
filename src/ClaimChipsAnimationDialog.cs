/*
 * Plays a chip-claiming animation. Init shows the amount and collects the chips of every active
 * pile under ChipPileRoot, ordered by world height from top to bottom, and ShowDialog starts the
 * animator and a coroutine. After a start delay, the coroutine tweens each chip in turn, offset by
 * the dispatch interval, along a spline through a middle point to an end point chosen by screen
 * aspect, scaling and rotating it and hiding it on arrival. It then reports the shop status as
 * completed, waits for the remaining flights and dismisses itself, since HideDialog does nothing.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ClaimChipsAnimationDialog : AbstractPokerDialog
{
	//-----------------------------------
	// Property
	//-----------------------------------
	public override DialogUIControllerActual.DialogsAvailable DialogType { get { return DialogUIControllerActual.DialogsAvailable.ClaimChipsAnimation; } }

	[Header("Settings")]
	public float ChipFlyStartDelay;
	public float ChipDispatchInterval;
	public float SingleChipFlightTime;
	public float ChipFlyEndDelay;
	public Vector3 ChipRotationTarget;

	[Header("UI Elements")]
	public Text 		ChipAmount;
	public Animator 	ClaimChipsAnimator;
	public Transform 	ChipPileRoot;
	public Transform 	ChipMiddlePosition;
	public Transform 	ChipEndPosition169;
	public Transform 	ChipEndPosition43;
	public Vector3 		ChipScaleTarget;

	/// <summary>
	/// Chips from all active piles, flown in list order.
	/// </summary>
	private List<Transform> _chipList = new List<Transform>();

	//-----------------------------------
	// Handle Chip Pile Start Position
	//-----------------------------------
	private List<Transform> HandleChipPileAtStartup(Transform aChipPile)
	{
		List<Transform> chipPile = new List<Transform>();

		foreach (Transform tfChipPile in aChipPile)
		{
			chipPile.Add(tfChipPile);
		}

		// Sorts from top to bottom so the top chips fly first.
		chipPile.Sort( (a, b) => b.transform.position.y.CompareTo(a.transform.position.y));

		return chipPile;
	}

	//-----------------------------------
	// Start Fly Animation
	//-----------------------------------
	void StartFlyAnimation()
	{
        SELRANEX.Debug.LogFormat("StartFlyAnimation");
		ClaimChipsAnimator.enabled = true;
		StartCoroutine(FlyAnimationCoroutine());
	}


	//-----------------------------------
	// StartFlyCoroutine
	//-----------------------------------
	private IEnumerator FlyAnimationCoroutine()
	{
		yield return new WaitForSeconds(ChipFlyStartDelay);
		for(int i = 0; i < _chipList.Count; i++)
		{
			// Each chip leaves i intervals after the first; for example, an interval of 0.1 starts
			// the fourth chip (i = 3) after 0.3 seconds.
			float dispatchInterval = i * ChipDispatchInterval;
			Transform chip = _chipList[i];
			// Scaling ends at 90% of the flight time, so the chip reaches its target scale just
			// before it lands.
			LeanTween.scale(chip.gameObject, ChipScaleTarget, SingleChipFlightTime * 0.9f).setEase(LeanTweenType.easeInSine).setDelay(dispatchInterval);
      LeanTween.rotateLocal(chip.gameObject, ChipRotationTarget, SingleChipFlightTime).setDelay(dispatchInterval);
			Vector3 chipEndPosition = MasterUIController.ScreenAspect == MasterUIController.ScreenAspects.A16_9 ? ChipEndPosition169.position : ChipEndPosition43.position;
			// The first and last points are repeated because the spline uses its end points as
			// control points; the chip travels from its own position through the middle point to
			// the end.
			Vector3[] chipPath = { chip.transform.position, chip.transform.position, ChipMiddlePosition.transform.position, chipEndPosition, chipEndPosition };
			// The chip is passed as the completion parameter so the callback hides the right chip.
			LeanTween.moveSpline (chip.gameObject, chipPath, SingleChipFlightTime).setEase (LeanTweenType.easeInOutQuad).setDelay (dispatchInterval).setOnComplete (obj => {
				GameObject completedChip = obj as GameObject;
				completedChip.SetActive (false);
			}).setOnCompleteParam (chip.gameObject);
		}

		// Waits about one flight before reporting completion, while later chips may still be in
		// the air.
		yield return new WaitForSeconds(ChipDispatchInterval + SingleChipFlightTime);
		UIEventManager.Instance.FireShopStatusCompleted(true);

		// Covers every chip's launch and flight plus the end delay; for example, 20 chips with an
		// interval of 0.1, a flight of 1 and an end delay of 0.5 give 0.5 + 1 + 2 = 3.5 more
		// seconds.
		float _chipAnimationTime = ChipFlyEndDelay + SingleChipFlightTime + (_chipList.Count * ChipDispatchInterval);
		yield return new WaitForSeconds(_chipAnimationTime);

		DismissDialog();
	}

	//-----------------------------------------
	// Show Dialog
	//-----------------------------------------
	override public void ShowDialog()
	{
		base.ShowDialog();
		StartFlyAnimation();
	}

	//-----------------------------------------
	// Hide Dialog
	//-----------------------------------------
	override public void HideDialog()
	{
		// This dialog gets hidden manually when the claim chips flying animation completes.
		// Hiding it the usual way involves attaching an event handler that causes other dialogs to lose focus.
	}


	//-----------------------------------------
	// Init
	//-----------------------------------------
	override public void Init(PokerDialogParameters aParams = null)
	{
		base.Init(aParams);
		// aParams must be a ClaimChipsAnimationParameters; the cast throws for any other type.
		ClaimChipsAnimationParameters parameters = (ClaimChipsAnimationParameters)aParams;
		ChipAmount.text = PokerMisc.FormatChipAmountWithDollarSign(parameters.ChipAmount);

		foreach (Transform chipPile in ChipPileRoot)
		{
			// Inactive piles add no chips, so they neither fly nor lengthen the timing.
			if (!chipPile.gameObject.activeSelf)
				continue;

			List<Transform> subChipPile = HandleChipPileAtStartup(chipPile);
			_chipList.AddRange(subChipPile);
		}

		// Re-sorted across all piles so the highest chip overall leaves first, rather than pile by
		// pile.
		_chipList.Sort( (a , b) => b.transform.position.y.CompareTo(a.transform.position.y));
	}
}
