/*
 * Runs the sidebar's Facebook friend-invite controls. A general invite opens the InviteFriends
 * dialog when the user_friends read permission is held; if it is missing, a Facebook login asks
 * for it first. Three suggestion slots, 0 to 2, map to entries of _invitableFriends and to the
 * three invite buttons. Clicking a slot sends an app request to that friend's id and disables the
 * button, which becomes clickable again if the request errs or is cancelled. Init must run first,
 * because it creates the list that RefreshInvitableFriends clears while hiding the panels and
 * disabling all buttons.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using SELRANEX;
using IQ;
using Facebook.Unity;

public class SidebarFriendInvite : MonoBehaviour
{
    // UI fields
    [Header("UI Elements")]
    public GameObject FriendList;
    public GameObject CallToAction1;
    public GameObject CallToAction2;
    public Button InviteFriendButton1;
    public Button InviteFriendButton2;
    public Button InviteFriendButton3;
    public Image InviteFriendImage1;
    public Image InviteFriendImage2;
    public Image InviteFriendImage3;

    private IList<InvitableFriend> _invitableFriends;

    // UI Event Handlers
    // ==============================================================

    public void InviteFriendsAnybodyClicked()
    {
        if (PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(PokerMisc.EnumToString(FacebookManager.FacebookReadPermissions.user_friends)))
        {
            var lParams = new InviteFriendsDialogParameters(null, true);
            DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.InviteFriends, lParams);
        }
        else
        {
            // The login result itself is not inspected; HandleFBLoginReady checks the permission
            // again and does nothing if it is still missing.
            PokerIQLogic.Instance.IQFront.facebookManager.LogInWithReadPermissions(HandleFBLoginReady, null);
        }
    }

    private void HandleFBLoginReady(ILoginResult aResult)
    {
        if (PokerIQLogic.Instance.IQFront.facebookManager.Permissions.Contains(PokerMisc.EnumToString(FacebookManager.FacebookReadPermissions.user_friends)))
        {
            var lParams = new InviteFriendsDialogParameters(null, true);
            DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.InviteFriends, lParams);
        }
    }
    
    public void InviteFriendsSuggestionClicked(int aSlotNumber)
    {
        // Example: with two friends, Count - 1 is 1, so slots 0 and 1 pass and slot 2 is rejected;
        // with an empty list every slot is rejected.
        if ((aSlotNumber < 0) || (aSlotNumber > _invitableFriends.Count - 1))
        {
            SELRANEX.Debug.LogWarning("User tried to invite friend from unknown slot. Ignoring.", SELRANEX.Debug.cat.uiParsing);
            return;
        }

        InvitableFriend lInvitableFriend = _invitableFriends[aSlotNumber];

        SELRANEX.Debug.LogFormat("Inviting friend {0} (id: {1})", SELRANEX.Debug.cat.uiParsing, lInvitableFriend.name, lInvitableFriend.id);

        // The callback runs when Facebook answers; the slot's button is disabled just after the
        // request is issued, below.
        PokerIQLogic.Instance.IQFront.facebookManager.ApprequestByContext("INVITE_SUGGESTION", 
            delegate(IAppRequestResult result)
            {
                // Either an error text or a cancel counts as failure and makes the slot's button
                // clickable again for a retry.
                if (!string.IsNullOrEmpty(result.Error) || result.Cancelled)
                {
                    SELRANEX.Debug.LogWarningFormat("User cancelled or error on sending invite (result: {0})", SELRANEX.Debug.cat.uiParsing, result);

                    switch (aSlotNumber)
                    {
                        case 0:
                            InviteFriendButton1.interactable = true;
                            break;
                        
                        case 1:
                            InviteFriendButton2.interactable = true;
                            break;
                        
                        case 2:
                            InviteFriendButton3.interactable = true;
                            break;
                        
                        // A slot above 2 can pass the range check when the list holds more than
                        // three friends, but it has no button to update.
                        default:
                            SELRANEX.Debug.LogWarning("Unknown slot. Can't handle UI interaction properly.");
                            break;
                    }
                }
                else
                {
                    SELRANEX.Debug.Log("Invite sent to friend", SELRANEX.Debug.cat.uiParsing);
                }
            }, new List<string>(new string[] { lInvitableFriend.id }));
        
        switch (aSlotNumber)
        {
            case 0:
                InviteFriendButton1.interactable = false;
                break;
            
            case 1:
                InviteFriendButton2.interactable = false;
                break;
            
            case 2:
                InviteFriendButton3.interactable = false;
                break;
            
            default:
                SELRANEX.Debug.LogWarning("Unknown slot. Can't handle UI interaction properly.");
                break;
        }
    }

    // General game code
    // ==============================================================

    public void RefreshInvitableFriends()
    {
        // Throws if called before Init creates the list.
        _invitableFriends.Clear();

        FriendList.SetActive(false);
        CallToAction1.SetActive(false);
        CallToAction2.SetActive(false);
        InviteFriendButton1.interactable = false;
        InviteFriendButton2.interactable = false;
        InviteFriendButton3.interactable = false;
    }

    // Initialize SidebarFriendInvite
    public void Init()
    {
        SELRANEX.Debug.Log("SidebarFriendInvite::Init", SELRANEX.Debug.cat.uiParsing);

        _invitableFriends = new List<InvitableFriend>();
        RefreshInvitableFriends();
    }
}
