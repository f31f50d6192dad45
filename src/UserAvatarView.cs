/*
 * Shows a user's nickname and chip amount from its serialized fields. UpdateLayout copies the
 * fields into the UI, hiding the info panel when inactive and preferring the override text to the
 * formatted chip amount. ResetLayout clears all fields and refreshes the view.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class UserAvatarView : MonoBehaviour
{
    [Header("Settings")]
    public bool IsActive = false;
    public string NickName;
    public long ChipAmount;
    public string ChipAmountTextOverride;

    [Header("UI Elements")]
    public GameObject UserInfo;
    public Text UserChipAmount;
    public Text UserNickName;

    public Action OnAvatarClickedEvent;

    void Start()
    {
        UpdateLayout();
    }

    public void OnAvatarClicked()
    {
        Debug.Log("OnAvatarClicked");
        // The delegate is invoked directly, so a handler must be assigned before the first click.
        OnAvatarClickedEvent();
    }

    public void SetChipAmountTextOverride(String aValue)
    {
        ChipAmountTextOverride = aValue;
        UpdateLayout();
    }

    /// <summary>
    /// ContextMenu lets this run from the component's inspector menu in the editor.
    /// </summary>
    [ContextMenu("UpdateLayout")]
    public void UpdateLayout()
    {
        UserInfo.SetActive(IsActive);
        if (IsActive)
        {
            UserNickName.text = NickName;
            // A null or empty override falls back to the formatted ChipAmount.
            if (!String.IsNullOrEmpty(ChipAmountTextOverride))
            {
                UserChipAmount.text = ChipAmountTextOverride;
            }
            else
            {
                UserChipAmount.text = PokerMisc.FormatChipAmountWithDollarSign(ChipAmount);
            }
        }
    }

    [ContextMenu("ResetLayout")]
    public void ResetLayout()
    {
        IsActive = false;
        NickName = String.Empty;
        ChipAmount = 0;
        ChipAmountTextOverride = String.Empty;

        UpdateLayout();
    }
}
