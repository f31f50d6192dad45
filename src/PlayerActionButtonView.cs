using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// One of the local player's action buttons (fold, check, call, raise). Its click is bound in the
/// scene to the matching OwnPlayerButtonsView method.
/// </summary>
public class PlayerActionButtonView : MonoBehaviour
{
    [Header("Settings")]
    public bool CanBePreSelected;
    public bool PreSelected;

    [Header("UI Elements")]
    public Button Button;
    public Text ButtonText;
    public GameObject Tab;
    public Text TabAmountText;
    public GameObject PreSelectedIndicator;

    /// <summary>
    /// A button that can be pre-selected stays clickable out of turn.
    /// </summary>
    public void UpdateEnabled(bool aEnabled)
    {
        Button.interactable = aEnabled || CanBePreSelected;
    }

    /// <summary>
    /// Zero hides the amount tab.
    /// </summary>
    public void UpdateTabAmount(long aAmount)
    {
        Tab.SetActive(aAmount > 0);
        TabAmountText.text = PokerMisc.FormatChipAmountWithDollarSign(aAmount);
    }

    public void UpdateCustomText(string aText)
    {
        ButtonText.text = aText;
    }

    public void UpdatePreSelected(bool aPreSelected)
    {
        PreSelected = aPreSelected;
        PreSelectedIndicator.SetActive(aPreSelected);
    }
}
