/*
 * Drives the animator's "Alert" bool from whether any buddy requests are pending. It refreshes
 * when enabled and whenever the players model raises its buddy-requests event; the handler is
 * added in Start and removed in OnDestroy.
 */
using UnityEngine;

public class NewFriendRequestsIndicator : MonoBehaviour
{
  [Header("References")]
  public Animator AlertAnimator;

  private void Start()
  {
    PokerIQLogic.Instance.IQFront.playersModel.BuddyRequestsUpdatedEvent += HandleNewFriendRequestsEvent;
  }

  private void HandleNewFriendRequestsEvent()
  {
    ConfigureIndicator();
  }

  private void ConfigureIndicator()
  {
    AlertAnimator.SetBool("Alert", PokerIQLogic.Instance.IQFront.playersModel.BuddyRequests.Count > 0);
  }

  private void OnDestroy()
  {
    PokerIQLogic.Instance.IQFront.playersModel.BuddyRequestsUpdatedEvent -= HandleNewFriendRequestsEvent;
  }

  public void OnEnable()
  {
    ConfigureIndicator();
  }
}
