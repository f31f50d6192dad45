using IQ;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Pooled sidebar row for one incoming buddy request, with accept and reject buttons.
/// </summary>
public class SidebarBuddyRequestSlot : MonoBehaviour
{
    [Header("UI Elements")]
    public Text NameField;
    public Image Avatar;
    
    // Private properties
    private IQ.Player _buddyUser;
    
    // Constant strings
    private const string SIDEBARBUDDYREQUESTSLOT_PREFABKEY = "sidebarbuddyrequestslotprefab";
    
    // Slot events
    public void PlayerSlotClicked()
    {
    }

    /// <summary>
    /// Removes the slot at once without waiting for the server; a later reacted event for this user
    /// finds the handler already unsubscribed.
    /// </summary>
    public void AcceptButtonClicked()
    {
        // Request accepting a buddy
        PokerIQLogic.Instance.CommonController.BuddyRequestAccept(_buddyUser.id);
        
        // Remove request
        RemoveSlot();
    }
    
    public void RejectButtonClicked()
    {
        // Request rejecting a buddy
        PokerIQLogic.Instance.CommonController.BuddyRequestReject(_buddyUser.id);
        
        // Remove request
        RemoveSlot();
    }

    /// <summary>
    /// Removes this slot when the request is answered elsewhere, whether it was accepted or
    /// rejected.
    /// </summary>
    private void HandleBuddyRequestReactedToEvent(int aUserID, bool aAccepted)
    {
        if (aUserID == _buddyUser.id)
        {
            RemoveSlot();
        }
    }

    /// <summary>
    /// Unsubscribes before returning to the pool, so a pooled instance does not react to events
    /// while idle.
    /// </summary>
    private void RemoveSlot()
    {
        // Unsubscribe
        PokerIQLogic.Instance.CommonController.BuddyRequestReactedToEvent -= HandleBuddyRequestReactedToEvent;
        
        // Release back into pool
        PrefabPool.Instance.ReleaseToPool(SIDEBARBUDDYREQUESTSLOT_PREFABKEY, gameObject);
    }

    // Initialize buddy request slot
    public void Init(IQ.Player aBuddyUser)
    {
        // Store the requesting buddy
        _buddyUser = aBuddyUser;
        
        // Set up info
        NameField.text = _buddyUser.firstName.ToUpper();
        ProfilePictureCache.Instance.LoadProfilePictureToImage(_buddyUser, Avatar);
        
        // Listen to incoming accept/reject events
        PokerIQLogic.Instance.CommonController.BuddyRequestReactedToEvent -= HandleBuddyRequestReactedToEvent;
        PokerIQLogic.Instance.CommonController.BuddyRequestReactedToEvent += HandleBuddyRequestReactedToEvent;
    }
}
