/*
 * Checks the program's social features against the server and its HTTP back end: buddy requests
 * and presence, user stats, leaderboards, gifts, Facebook invites, feed and token, on-air messages
 * and the sidebar. Tests act through the logic's controllers, the dialog manager or UnityHost.Call
 * on UI handlers, then wait with RunUntil. Backend posts IQ calls straight to the back end with
 * another user's token, so a test can act for that user or see what reached them. Each test ends
 * with BackToLobby, which resets the account to 250000 chips with no dialog open. The orderer runs
 * the tests by name, so FortuneCardsMoreInfoShowsTheFortuneInTheViewer comes before
 * OnAirMessageIsRewardedOnceWhenReadAndThenDeleted, which reads the message the first one opened.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Text;
using Facebook.Unity;
using IQ.JSON;
using Newtonsoft.Json.Linq;
using Xunit;
using static Game.Tests.ProgramFixture;

namespace Game.Tests
{
	// Buddies, profile stats, leaderboards, gifts, Facebook invites, feed and token, on-air messages, through the running program.
	[Collection("Program")]
	[TestCaseOrderer("Game.Tests.AnotherDeviceLastOrderer", "Game.Tests")]
	public class SocialTests
	{
		/// <summary>
		/// The collection's shared fixture, which drives the one running program.
		/// </summary>
		readonly ProgramFixture _program;

		public SocialTests(ProgramFixture aProgram)
		{
			// Unlike EconomyTests, the constructor resets nothing; each test resets only at its
			// end.
			_program = aProgram;
		}

		static PokerIQLogic Logic { get { return ProgramFixture.Logic; } }

		/// <summary>
		/// This property hides the IQ namespace inside the class, which is why the namespace is
		/// written global::IQ below.
		/// </summary>
		static IQ.IQFront IQ { get { return Logic.IQFront; } }

		/// <summary>An IQ call to the server's back end over HTTP as the user of aToken; the reply's data.</summary>
		static JToken Backend(string aMethod, object aData, string aToken = null)
		{
			// The body holds the method, the acting user's token (the test user's Facebook token
			// when none is given) and aData turned into a JSON object.
			var request = new JObject { { "method", aMethod }, { "access_token", aToken ?? FB.TestUserToken }, { "data", JObject.FromObject(aData) } };
			using (var client = new HttpClient())
			{
				// Blocks on Result, so the call is synchronous; the address is read from
				// IQ_API_URL on every call.
				var reply = client.PostAsync(Environment.GetEnvironmentVariable("IQ_API_URL"), new StringContent(request.ToString(), Encoding.UTF8, "application/json")).Result;
				// Returns only the reply's data member, which is null when the reply has none.
				return JObject.Parse(reply.Content.ReadAsStringAsync().Result)["data"];
			}
		}

		/// <summary>Opens a dialog as the game's buttons do, over no other dialog, and waits until it shows.</summary>
		T OpenDialog<T>(DialogUIControllerActual.DialogsAvailable aType, PokerDialogParameters aParameters = null) where T : AbstractPokerDialog
		{
			_program.CloseDialogs();
			DialogManager.ShowDialog(aType, aParameters);
			// Also waits for the dialog's opening animation to end, so tests only act on it once
			// it has finished animating.
			Assert.True(_program.RunUntil(() => CurrentDialog is T && !((T)CurrentDialog).Animating), "showing " + CurrentDialog);
			return (T)CurrentDialog;
		}

		/// <summary>The buddy requests dialog, as the sidebar's buddy invitations open it, with the request of user 3 in its one slot.</summary>
		ClaimBuddiesSlot OpenRequestOfUser3()
		{
			_program.CloseDialogs();
			// User 3 sends a buddy request to user 1, the program's own user, through the back
			// end; the server then pushes it to the program.
			Backend("buddyrequest", new { receiver_id = 1 }, "STANDIN-TOKEN-3");
			Assert.True(_program.RunUntil(() => IQ.playersModel.GetBuddyRequestByID(3) != null), "the request was not pushed");
			// The header's pop-up tells of it (after its wait, if one was shown before).
			Assert.True(_program.RunUntil(() => FriendRequestNotification.NotificationState == FriendRequestNotification.NotificationStates.OPEN
				&& UnityEngine.Object.FindObjectOfType<FriendRequestNotification>().NotificationMessage.text.Contains("BEN"), 25), "no friend request pop-up");
			// Exactly one request is expected, so slot 0 is user 3's.
			UnityEngine.Transform container = OpenDialog<ClaimBuddiesDialog>(DialogUIControllerActual.DialogsAvailable.ClaimBuddies).BuddyContainer;
			Assert.Equal(1, container.childCount);
			ClaimBuddiesSlot slot = container.GetChild(0).GetComponent<ClaimBuddiesSlot>();
			Assert.Equal("Ben", slot.PlayerName.text);
			return slot;
		}

		/// <summary>Back to the lobby: chips and gold as the server's data has them, no dialog.</summary>
		void BackToLobby()
		{
			_program.CloseDialogs();
			Logic.GameController.DevCmd("iddqd_reset");
			Assert.True(_program.RunUntil(() => Logic.PlayerModel.OwnChipsTotal == 250000 && CurrentDialog == null), "chips " + Logic.PlayerModel.OwnChipsTotal + ", dialog " + CurrentDialog);
			Assert.Equal("lobby", StateEngine.CurrentState);
		}

		[Fact]
		public void BuddyRequestIsAcceptedIntoTheBuddyListAndTheBuddyRemoved()
		{
			ClaimBuddiesSlot slot = OpenRequestOfUser3();
			slot.AcceptButtonClicked();
			// Accepting makes user 3 a game friend and removes the pending request; the slot shows
			// a success text and then collapses.
			Assert.True(_program.RunUntil(() => IQ.playersModel.IsGameFriend(3) && IQ.playersModel.GetBuddyRequestByID(3) == null));
			Assert.Equal("You and Ben are now buddies!", slot.SuccessText.text);
			Assert.True(_program.RunUntil(() => !slot.gameObject.activeSelf), "the slot did not collapse");
			_program.CloseDialogs();
			// A buddy made in the game is no IQ (Facebook) friend, as Anna is.
			Assert.True(IQ.playersModel.IsIQFriend(2) && !IQ.playersModel.IsIQFriend(3));
			// User 3 has no connection yet, so he is not online.
			Assert.False(Logic.PlayerModel.IsFriendOnline(3));

			// Ben's login and logout reach his online buddies; an invite reaches him as an on-air message.
			using (var ben = new WebSocketSharp.WebSocket(Environment.GetEnvironmentVariable("ASERV_URL")))
			{
				ben.Connect();
				// WebSocketSharp's server fails on a message that comes while it is still opening the connection.
				_program.Run(0.2);
				// Logs in as user 3 over a second socket; each message is JSON followed by a
				// newline.
				ben.Send(Encoding.UTF8.GetBytes("{\"type\":\"user\",\"data\":{\"cmd\":\"login\",\"accesstoken\":\"STANDIN-TOKEN-3\"}}\n"));
				Assert.True(_program.RunUntil(() => Logic.PlayerModel.IsFriendOnline(3)), "Ben's login was not told");
				Logic.CommonController.InviteUserToPlay(3);
				// The invited flag is set in the model at once; the invite then has to appear in
				// user 3's messages on the back end as userinvitetoplay from user 1.
				Assert.True(IQ.playersModel.IsGameInvited(3));
				Assert.True(_program.RunUntil(() => Backend("messages", new { }, "STANDIN-TOKEN-3")["messages"].Any(m => (string)m["type"] == "userinvitetoplay" && (int)m["variables"]["inviting_user"] == 1)));
			}
			// Leaving the using block disposes user 3's socket, which closes it, and the program
			// must then hear of his logout.
			Assert.True(_program.RunUntil(() => !Logic.PlayerModel.IsFriendOnline(3)), "Ben's logout was not told");

			Logic.CommonController.RemoveBuddy(3);
			Assert.True(_program.RunUntil(() => !IQ.playersModel.IsGameFriend(3)));
			// Removing the buddy also takes user 1 out of user 3's full buddy list on the back
			// end.
			Assert.DoesNotContain(Backend("buddylistfull", new { }, "STANDIN-TOKEN-3"), u => (int)u["id"] == 1);
			BackToLobby();
		}

		[Fact]
		public void BuddyRequestsRejectedOrCancelledMakeNoBuddyAndABotAcceptsAtOnce()
		{
			// Accept-all right after a decline leaves the declined row as it is.
			ClaimBuddiesSlot slot = OpenRequestOfUser3();
			// Both clicks happen before the program runs; the captured output must hold no
			// buddyrequestaccept, so accept-all skips the row that was just declined.
			string sent = CaptureOutput(() => { slot.DeclineButtonClicked(); ((ClaimBuddiesDialog)CurrentDialog).AcceptAllButtonClicked(); });
			Assert.DoesNotContain("buddyrequestaccept", sent);
			Assert.Equal("Buddy request declined", slot.SuccessText.text);
			// The declined request leaves the model and no friendship is made.
			Assert.True(_program.RunUntil(() => IQ.playersModel.GetBuddyRequestByID(3) == null));
			Assert.False(IQ.playersModel.IsGameFriend(3));
			_program.CloseDialogs();

			Logic.CommonController.DoBuddyRequest(3);
			// DoBuddyRequest marks user 3 as invited at once; the server's answer then lists him
			// among the sent requests.
			Assert.True(IQ.playersModel.IsFriendInvited(3));
			Assert.True(_program.RunUntil(() => IQ.playersModel.OwnBuddyRequestsSentToOthers.Any(p => p.id == 3)));
			Logic.CommonController.CancelBuddyRequest(3);
			// Cancelling clears the flag at once and empties the sent list, and user 3's requests
			// on the back end show no sender.
			Assert.False(IQ.playersModel.IsFriendInvited(3));
			Assert.True(_program.RunUntil(() => IQ.playersModel.OwnBuddyRequestsSentToOthers.Count == 0));
			Assert.Empty(Backend("buddyrequests", new { }, "STANDIN-TOKEN-3")["request_senders"]);

			Logic.CommonController.DoBuddyRequest(103);
			// User 103 accepts at once, so he becomes a game friend with no step from the test;
			// removing him undoes that.
			Assert.True(_program.RunUntil(() => IQ.playersModel.IsGameFriend(103)));
			Logic.CommonController.RemoveBuddy(103);
			Assert.True(_program.RunUntil(() => !IQ.playersModel.IsGameFriend(103)));
			BackToLobby();
		}

		[Fact]
		public void ProfileStatsOfAPlayerComeIntoTheBuddyModelAndAnUnknownOneAsNone()
		{
			int changed = 0;
			// The event carries the id of the user whose stats arrived, so the wait can tell which
			// request was answered.
			BuddyModel.AnyUserChangedDelegate listener = aUserID => changed = aUserID;
			Logic.BuddyModel.AnyUserChangedEvent += listener;
			try
			{
				Logic.CommonController.RequestUserStats(2);
				Assert.True(_program.RunUntil(() => changed == 2));
				// User 2's stats give 80000 chips.
				Assert.Equal(80000, Logic.BuddyModel.GetAnyUserStats(2).chips);

				Logic.CommonController.RequestUserStats(999);
				// For an unknown id the event still fires, but no stats are stored.
				Assert.True(_program.RunUntil(() => changed == 999));
				Assert.Null(Logic.BuddyModel.GetAnyUserStats(999));
			}
			finally
			{
				Logic.BuddyModel.AnyUserChangedEvent -= listener;
			}
			BackToLobby();
		}

		[Fact]
		public void TopListFillsTheLeaderboardsAndTop3ShowsTheBestOfTheOwnCountry()
		{
			int lists = 0;
			// Counts each list the score model reports as changed; one top-list request must bring
			// eight.
			global::IQ.ScoreModel.ChangedDelegate listener = (aType, aRelatedToRank) => lists++;
			IQ.scoreModel.ChangedEvent += listener;
			try
			{
				// The lobby asks for the lists as it loads, then may show the top 3.
				Logic.CommonController.TopListRequest();
				Assert.True(_program.RunUntil(() => lists == 8), "lists " + lists);
			}
			finally
			{
				IQ.scoreModel.ChangedEvent -= listener;
			}
			// World list 0 holds seven players; world list 3 and friend list 0 give the orders
			// below, with the own user (id 1) among them.
			Assert.Equal(7, IQ.scoreModel.GetWorldScores(0, false).Count);
			Assert.Equal(new[] { 101, 102, 1 }, IQ.scoreModel.GetWorldScores(3, false).Select(p => p.id));
			Assert.Equal(new[] { 101, 1, 2 }, IQ.scoreModel.GetFriendScores(0, false).Select(p => p.id));
			global::IQ.Player own = IQ.playersModel.GetOwnUser();
			// The own user ranks third in the world and second in both country and city.
			Assert.Equal(new[] { 3, 2, 2 }, new[] { own.worldrank, own.countryrank, own.cityRank });

			Top3Dialog top3 = OpenDialog<Top3Dialog>(DialogUIControllerActual.DialogsAvailable.Top3);
			// The dialog names the own country and shows the top three of its list, with the first
			// player's wealth formatted in dollars and a flag sprite set.
			Assert.Equal("IN FINLAND", top3.Subtitle.text);
			Assert.Equal(new[] { "Ada", "Test", "Dan" }, new[] { top3.Rank1NameField.text, top3.Rank2NameField.text, top3.Rank3NameField.text });
			Assert.Equal("$21,000,000", top3.Rank1WealthField.text);
			Assert.NotNull(top3.Rank1Flag.sprite);

			// Continuing leads on to the shop.
			top3.ContinueButtonClicked();
			Assert.True(_program.RunUntil(() => CurrentDialog is ShopDialog), "showing " + CurrentDialog);
			BackToLobby();
		}

		[Fact]
		public void GiftIsClaimedForItsChipsAndOneSentReachesTheFriend()
		{
			// The gift list and who may get a gift come as the lobby loads.
			Assert.True(_program.RunUntil(() => IQ.giftModel.gifts.Any(g => g.id == 1) && IQ.giftModel.giftRecipients != null));
			// User 2 can get a gift at the start; the send below takes him off that list.
			Assert.Contains(2, IQ.giftModel.giftRecipients);
			IQAcceptGiftResponse accepted = null;
			global::IQ.IQAcceptGiftController.HandleAcceptGiftSuccess listener = aResponse => accepted = aResponse;
			IQ.acceptGiftController.AcceptGiftSuccessEvent += listener;
			try
			{
				IQ.acceptGiftController.AcceptGift(new[] { 1, 77 });
				// Gift 1 exists and gift 77 does not: gift 1 pays 5000 chips (250000 to 255000)
				// and 77 comes back among the failed ids.
				Assert.True(_program.RunUntil(() => accepted != null && Logic.PlayerModel.OwnChipsTotal == 255000));
			}
			finally
			{
				IQ.acceptGiftController.AcceptGiftSuccessEvent -= listener;
			}
			Assert.Equal(new[] { 1 }, accepted.gift_ids);
			Assert.Equal(new[] { 77 }, accepted.failed_gift_ids);

			IQSendGiftResponse sent = null;
			global::IQ.IQSendGiftController.HandleSendGiftSuccess sentListener = aResponse => sent = aResponse;
			IQ.sendGiftController.SendGiftSuccessEvent += sentListener;
			try
			{
				var gift = IQ.bundleModel.GetBundle("gift_dollar_s");
				// Sends the gift_dollar_s bundle to user 2.
				IQ.sendGiftController.SendGift(new[] { 2 }, gift, gift.id);
				Assert.True(_program.RunUntil(() => sent != null));
			}
			finally
			{
				IQ.sendGiftController.SendGiftSuccessEvent -= sentListener;
			}
			// User 2's gift list on the back end now holds a gift from user 1, and he has left the
			// model's recipients.
			Assert.Contains(Backend("giftlist", new { }, "STANDIN-TOKEN-2")["gifts"], g => (int)g["from"]["id"] == 1);
			Assert.DoesNotContain(2, IQ.giftModel.giftRecipients);
			// Asked for gift_dollar_s over 86400 seconds (one day), the back end now names only
			// user 101 as a recipient.
			Assert.Equal(new[] { 101 }, Backend("giftrecipients", new { timespan = 86400, type = "gift_dollar_s" })["gift_recipients"].Values<int>());
			BackToLobby();
		}

		[Fact]
		public void InviteAndFeedGoThroughFacebookAndAreLoggedAndTheTokenIsMadeLongLived()
		{
			IAppRequestResult invite = null;
			string sent = CaptureOutput(() =>
			{
				// Invites Facebook user "2"; the callback's result is kept, and the short run
				// afterwards lets the program send and log its request to the server.
				IQ.facebookManager.ApprequestByContext("INVITE", aResult => invite = aResult, new System.Collections.Generic.List<string> { "2" });
				Assert.True(_program.RunUntil(() => invite != null));
				_program.Run(0.3);
			});
			Assert.False(invite.Cancelled);
			Assert.Equal(new[] { "100000000000002" }, invite.To);
			// The outgoing line (marked ==>) of type facebook.apprequest must carry the same
			// recipient that the result names.
			Assert.Contains(sent.Split('\n'), l => l.Contains("==>") && l.Contains("\"type\":\"facebook.apprequest\"") && l.Contains("100000000000002"));

			// Given the friends permission, the invite dialog lists the test user's invitable friends, all selected, and invites them.
			InviteFriendsDialog dialog = OpenDialog<InviteFriendsDialog>(DialogUIControllerActual.DialogsAvailable.InviteFriends, new InviteFriendsDialogParameters(null, true));
			// After the friends permission is given, three invitable friends must be listed as
			// selected.
			dialog.LoginWithFriendsPermissionClicked();
			Assert.True(_program.RunUntil(() => dialog.friendsSelected.childCount == 3), "no invitable friends");
			sent = CaptureOutput(() =>
			{
				dialog.onInviteFriendsButtonClicked();
				// Sending the invite empties the selection, and the captured output must hold
				// INVITE-TOKEN-3.
				Assert.True(_program.RunUntil(() => dialog.friendsSelected.childCount == 0), "the invite was not sent");
			});
			Assert.Contains("INVITE-TOKEN-3", sent);
			_program.CloseDialogs();

			IShareResult shared = null;
			sent = CaptureOutput(() =>
			{
				IQ.facebookManager.PublishFeed("Player", null, aResult => shared = aResult);
				Assert.True(_program.RunUntil(() => shared != null));
				_program.Run(0.3);
			});
			// The post id returned by the feed must appear as the post field of the logged
			// facebook.feed message.
			Assert.Contains(sent.Split('\n'), l => l.Contains("==>") && l.Contains("\"type\":\"facebook.feed\"") && l.Contains("\"post\":" + shared.PostId + ","));

			IQ.facebookManager.SetAccessToken(FB.TestUserToken, false);
			// Sets the test user's token, then asks for a long-lived token for that same token;
			// the wait ends when the manager reports the token as long-lived.
			IQ.longLivedAccessTokenController.RequestLongLivedAccessToken(FB.TestUserToken);
			Assert.True(_program.RunUntil(() => IQ.facebookManager.IsAccessTokenLongLived));
			BackToLobby();
		}

		[Fact]
		public void LongLivedTokenIsRefusedForAnUnknownToken()
		{
			bool failed = false;
			Action listener = () => failed = true;
			IQ.longLivedAccessTokenController.LongLivedAccessTokenFailedEvent += listener;
			try
			{
				IQ.facebookManager.SetAccessToken(FB.TestUserToken, false);
				IQ.longLivedAccessTokenController.RequestLongLivedAccessToken("NO-SUCH-TOKEN");
				// An unknown token makes the request fail.
				Assert.True(_program.RunUntil(() => failed));
			}
			finally
			{
				IQ.longLivedAccessTokenController.LongLivedAccessTokenFailedEvent -= listener;
			}
			// The failure leaves the current token as it was and not long-lived.
			Assert.False(IQ.facebookManager.IsAccessTokenLongLived);
			Assert.Equal(FB.TestUserToken, IQ.facebookManager.AccessToken);
			BackToLobby();
		}

		[Fact]
		public void OnAirMessageIsRewardedOnceWhenReadAndThenDeleted()
		{
			// Messages 1 and 2 may come in any order, so the ids are sorted before the comparison.
			Assert.True(_program.RunUntil(() => Logic.PlayerModel.GetOwnMessages().Select(m => m.message_id).OrderBy(id => id).SequenceEqual(new[] { 1, 2 })));
			OnAirMessageIndicator indicator = UnityEngine.Object.FindObjectOfType<OnAirMessageIndicator>();
			// The header indicator shows its on sprite while messages are waiting.
			Assert.Same(indicator.IndicatorOn, indicator.Indicator.sprite);
			// The open sidebar's carousel shows the messages in turn; moving on from the fortune message reads it.
			UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.OPEN, SidebarUIController.SidebarOpenStates.LEFT);
			try
			{
				// Reading the fortune message pays 2000 chips (250000 to 252000); the carousel
				// gets to it on its own, so up to 20 seconds are allowed.
				Assert.True(_program.RunUntil(() => Logic.PlayerModel.OwnChipsTotal == 252000, 20), "chips " + Logic.PlayerModel.OwnChipsTotal);
			}
			finally
			{
				// Closed in finally so the left side does not stay open for the next test.
				UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.LEFT);
			}
			Logic.CommonController.OnAirMessageRead(2);
			_program.Run(0.5);
			// Message 2 has been read already, so reading it again pays nothing and the chips stay
			// at 252000.
			Assert.Equal(252000, Logic.PlayerModel.OwnChipsTotal);

			// The message is removed from the model first and then deleted on the server; the wait
			// polls the back end until message 1 is gone.
			Assert.True(Logic.PlayerModel.RemoveOwnOnAirMessage(1));
			Logic.CommonController.OnAirMessageDelete(1);
			Assert.True(_program.RunUntil(() => !Backend("messages", new { })["messages"].Any(m => (int)m["message_id"] == 1)));
			Assert.Empty(Logic.PlayerModel.GetOwnMessages());
			// The server's list, now empty, turns the header's indicator off.
			Logic.CommonController.RequestOnAirMessages();
			// The new, empty list switches the indicator to its off sprite.
			Assert.True(_program.RunUntil(() => indicator.Indicator.sprite == indicator.IndicatorOff));
			BackToLobby();
		}

		[Fact]
		public void HeaderButtonsOpenOnAirFriendsAndLeaderboardsInTheSidebar()
		{
			LeaderboardContent board = UnityEngine.Object.FindObjectOfType<LeaderboardContent>();
			// Each click once the sidebar's last move (half a second of game time) is over.
			Action<string> clickOn = aCall =>
			{
				// Waits 0.6 seconds of game time, a little more than the sidebar's half-second
				// move, before each click.
				float moved = UnityEngine.Time.time + 0.6f;
				_program.RunUntil(() => UnityEngine.Time.time > moved);
				UnityEngine.UnityHost.Call(aCall);
			};
			// Picks the header button by the object name in the brackets.
			Action<string> click = aButton => clickOn("HeaderNaviButton[" + aButton + "].OnPointerClick");
			click("HeaderNaviOnAir");
			Assert.Equal(SidebarUIController.SidebarOpenStates.LEFT, SidebarUIController.SidebarOpenState);
			// The on-air button opens the left side with the ONAIR content.
			Assert.Equal(SharedContent.Types.ONAIR, SidebarUIController.ActiveContentLeft);
			// On the tablet's 4:3 screen one side is open at a time.
			click("HeaderNaviFriends");
			Assert.Equal(SidebarUIController.SidebarOpenStates.RIGHT, SidebarUIController.SidebarOpenState);
			// While a side is open, the background behind it catches a click, which closes it.
			UnityEngine.UI.Image background = UnityEngine.Object.FindObjectOfType<SidebarBackgroundClickLayer>().GetComponent<UnityEngine.UI.Image>();
			Assert.True(background.enabled);
			// Clicking the background closes the open side and disables the background's Image
			// again.
			clickOn("SidebarBackgroundClickLayer.OnPointerClick");
			Assert.Equal(SidebarUIController.SidebarOpenStates.NONE, SidebarUIController.SidebarOpenState);
			Assert.False(background.enabled);
			click("HeaderNaviFriends");
			// The friends button titles the board BUDDIES; the leaderboards button then switches
			// the right side to the city board, titled with the own city.
			Assert.Equal("BUDDIES", board.Title.text);
			click("HeaderNaviLeaderboards");
			Assert.Equal(SharedContent.Types.CITYLEADERBOARD, SidebarUIController.ActiveContentRight);
			Assert.Equal("HELSINKI", board.Title.text);
			// The same button again closes it.
			click("HeaderNaviLeaderboards");
			// Closing by the same button also disables the background.
			Assert.Equal(SidebarUIController.SidebarOpenStates.NONE, SidebarUIController.SidebarOpenState);
			Assert.False(background.enabled);
			BackToLobby();
		}

		[Fact]
		public void FortuneCardsMoreInfoShowsTheFortuneInTheViewer()
		{
			// The on-air carousel opens on the fortune message's card (the on-air message test, run after this one, reads that message).
			UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.OPEN, SidebarUIController.SidebarOpenStates.LEFT);
			try
			{
				// Finds the fortune message's card by its object name; it must show MORE INFO and
				// be fully visible (alpha 1).
				SidebarOnAirCarouselContent card = UnityEngine.Object.FindObjectsOfType<SidebarOnAirCarouselContent>().Single(c => c.name == "On Air Message 2");
				Assert.Equal(("MORE INFO", 1f), (card.ActionButtonLabel.text, card.MessageFadeGroup.alpha));
				// The action button opens the fortune detail in the sidebar, showing the fortune's
				// name.
				UnityEngine.UnityHost.Call("SidebarOnAirCarouselContent[On Air Message 2].ActionButtonClicked");
				SidebarFortuneDetail detail = UnityEngine.Object.FindObjectOfType<SidebarUIController>().SidebarFortuneDetail;
				Assert.Equal(SidebarDetailView.SidebarDetailOpenStates.OPEN, detail.SidebarDetailOpenState);
				Assert.Equal("Lucky dice", detail.FortuneName.text);
				// The detail's image is the texture of the viewer's booth requested under
				// FortuneDetailView.
				Assert.Contains(FortuneViewer.Instance.FortuneBooths, b => b.RequestID == "FortuneDetailView" && b.BoothTexture == detail.FortuneImage.texture);
				// The close click is repeated on every poll until the detail reports CLOSED.
				Assert.True(_program.RunUntil(() => { UnityEngine.UnityHost.Call("SidebarFortuneDetail.CloseButtonClicked"); return detail.SidebarDetailOpenState == SidebarDetailView.SidebarDetailOpenStates.CLOSED; }));
			}
			finally
			{
				// Closed in finally whatever failed, so the next test starts with the left side
				// shut.
				UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.LEFT);
			}
			BackToLobby();
		}
	}
}
