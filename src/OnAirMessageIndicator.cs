/*
 * Shows the on or off sprite depending on whether the player has any own messages. It refreshes at
 * Start and whenever the players model reports a change to the ownMessages key, ignoring changes
 * to other keys.
 */
using UnityEngine;
using UnityEngine.UI;

public class OnAirMessageIndicator : MonoBehaviour
{
  [Header("References")]
  public Sprite IndicatorOn;
  public Sprite IndicatorOff;

  [Header("UI Elements")]
  public Image Indicator;

  // Use this for initialization
  void Start()
  {
    ConfigureIndicator();
    PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent += HandleOwnMessagesUpdated;
  }

  void HandleOwnMessagesUpdated(IQ.PlayersModel.KeyType aChangedKey)
  {
    if (aChangedKey != IQ.PlayersModel.KeyType.ownMessages)
      return;

    ConfigureIndicator();
  }

  void ConfigureIndicator()
  {
    // Resets to the off sprite first, so a count of zero always switches the indicator off.
    Indicator.sprite = IndicatorOff;

    if (PokerIQLogic.Instance.PlayerModel.GetOwnMessages().Count > 0)
    {
      Indicator.sprite = IndicatorOn;
    }
  }

  void OnDestroy()
  {
    PokerIQLogic.Instance.IQFront.playersModel.ChangedEvent -= HandleOwnMessagesUpdated;
  }
}
