using UnityEngine;

/// <summary>
/// Defines a template for input and display dialogs
/// </summary>
public abstract class AbstractPokerDialog : MonoBehaviour, IPokerDialog
{
	/// <summary>
	/// Defines a transistion to signal the UIController that you'd like this dialog hidden
	/// </summary>
	public event PokerUIDelegates.DialogHandler DismissDialogEvent;

	/// <summary>
	/// The type of this dialog, should reference this against eg: DialogUIControllerActual.DialogsAvailable.RateGameDialog
	/// </summary>
	public abstract DialogUIControllerActual.DialogsAvailable DialogType { get; }

	/// <summary>
	/// reference to this rect's transform
	/// </summary>
	public RectTransform rectTransform
	{
		// Looked up on every access; cache it in callers that use it often.
		get { return GetComponent<RectTransform>(); }
	}

	protected System.Action<PokerDialogParameters.CloseReason> _dialogClosedNotifyAction;
	
	[Header("Common Dialog Settings")]
	public Vector2 DialogCoordinatesIn = new Vector3(0, 0);
	public Vector2 DialogCoordinatesOut = new Vector3(0, -1500);

	protected bool _removeSelf;
	/// <summary>
	/// NOTE Protected implies get only (See public bool Animating)
	/// </summary>
	public bool RemoveSelf
	{
		get { return _removeSelf; }
		protected set { _removeSelf = value; }
	}

	protected bool _animating;
	/// <summary>
	/// NOTE: Protected implies get-only (See public bool Animating)
	/// </summary>
	public bool Animating
	{
		get { return _animating; }
		protected set { _animating = value; }
	}

	/// <summary>
	/// Run an animation when the dialog appears
	/// </summary>
	protected virtual void AnimateDialogIn()
	{
		Animating = true;
		// Stops any running slide so a new one does not fight the previous tween.
		LeanTween.cancel(gameObject);

		// Jumps to the off-screen position first so the slide always starts from there, whatever
		// the current position.
		transform.localPosition	    = DialogCoordinatesOut;
		LeanTween.moveLocal(gameObject, 
			DialogCoordinatesIn, 0.8f).setEase(LeanTweenType.easeOutQuart).setOnComplete(AnimateDialogCleanup);
	}

	/// <summary>
	/// Run an animation when the dialog disappears
	/// </summary>
	protected virtual void AnimateDialogOut()
	{
		Animating = true;
		LeanTween.cancel(gameObject);

		// Starts from the on-screen position even if the dialog was mid-slide elsewhere.
		transform.localPosition      = DialogCoordinatesIn;
		LeanTween.moveLocal(gameObject, 
			DialogCoordinatesOut, 0.8f).setEase(LeanTweenType.easeOutQuart).setOnComplete(AnimateDialogCleanup);
	}

	/// <summary>
	/// Depending on the case, destroy or mark as unblocking after the transition.
	/// </summary>
	protected virtual void AnimateDialogCleanup()
	{
		// RemoveSelf is set only when hiding, so a finished show just clears Animating; Animating
		// stays true when the object is destroyed.
		if(RemoveSelf)
		{
			Destroy(gameObject);
		}
		else
		{
			Animating = false;
		}
	}

	/// <summary>
	/// Call when the dialog is already present and has been hidden, but you'd like to show it again
	/// </summary>
	public virtual void ShowDialog()
	{
		AnimateDialogIn();
	}

	/// <summary>
	/// Calling this will begin the hide dialog animation and destroy the object when finished.
	/// </summary>
	public virtual void HideDialog()
	{
		// Ignored while a slide is running, including the show slide, so a hide during opening has
		// no effect.
		if (Animating)
			return;

		RemoveSelf = true;
		AnimateDialogOut();
		
		// The dismiss event fires at the start of the slide, not when it finishes.
		DismissDialog();
	}

	/// <summary>
	/// Triggers an event that can be detected in UIController, allows you to dismiss the dialog with this dialog class
	/// </summary>
	public void DismissDialog()
	{
		if(DismissDialogEvent != null)
		{
			DismissDialogEvent(this);
		}
	}
	
	/// <summary>
	/// Initialize some basic parameters.
	/// </summary>
	public virtual void Init(PokerDialogParameters aParams = null)
	{
		if (aParams != null)
		{
			// A null callback keeps any action set earlier rather than clearing it.
			if (aParams.DialogClosedNotify != null)
			{
				_dialogClosedNotifyAction = aParams.DialogClosedNotify;
			}
		}
	}
}
