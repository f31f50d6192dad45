using System;
using UnityEngine;

/// <summary>
/// A seat's bet stack on the table: counts the chips put in this betting step and tells its label
/// which action put them there.
/// </summary>
public class PhysicalChipStackView : MonoBehaviour
{
    public long chipCount;
    public PlayerActions.PlayerAction PlayerAction;
    public Action<PlayerActions.PlayerAction> PlayerActionChangedAction;

    private Vector3 _startPosition;

    /// <summary>
    /// An empty stack is hidden, together with its amount label.
    /// </summary>
    public bool IsVisible
    {
        get { return chipCount > 0; }
    }

    void Awake()
    {
        _startPosition = transform.localPosition;
    }

    /// <summary>
    /// The chips join the stack after a short pulse; the action is reported even when it is the
    /// same as before, so the label pulses on every bet.
    /// </summary>
    public void AddChipsWithAnimation(PlayerActions.PlayerAction aPlayerAction, long aAmount)
    {
        chipCount += aAmount;
        PlayerAction = aPlayerAction;

        LeanTween.cancel(gameObject);
        transform.localScale = Vector3.one;
        LeanTween.scale(gameObject, Vector3.one * 1.1f, 0.2f).setLoopPingPong(1);

        if (PlayerActionChangedAction != null)
        {
            PlayerActionChangedAction(aPlayerAction);
        }
    }

    public void ResetChipStackPosition()
    {
        transform.localPosition = _startPosition;
    }

    [ContextMenu("ResetView")]
    public void ResetView()
    {
        LeanTween.cancel(gameObject);
        chipCount = 0;
        transform.localScale = Vector3.one;
        ResetChipStackPosition();
    }
}
