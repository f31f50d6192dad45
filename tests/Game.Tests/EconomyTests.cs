/*
 * Drives the running program, shared through the "Program" collection fixture, to check fortune
 * items, free products, shop purchases, daily challenges, wealth-status rewards and the sound and
 * chat settings. The constructor and the end of every test call BackToLobby, so each test can
 * count from 250000 chips and 40 gold with no dialog open. Actions go through the logic's
 * controllers or through UnityHost.Call naming a UI handler as "Class.Method". Results are awaited
 * with RunUntil on the model, on UI objects or on events that the test subscribes only inside a
 * try/finally. CurrentDialog and CaptureOutput come from the static import of ProgramFixture.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;
using static Game.Tests.ProgramFixture;

namespace Game.Tests
{
	// Fortune items, free products, the shop, daily challenges, wealth status, analytics and the settings, through the running program.
	[Collection("Program")]
	public class EconomyTests
	{
		/// <summary>
		/// The collection's shared fixture, which drives the one running program, so whatever one
		/// test leaves changed is what the next test sees.
		/// </summary>
		readonly ProgramFixture _program;

		public EconomyTests(ProgramFixture aProgram)
		{
			_program = aProgram;
			// xUnit builds a new instance for every test, so this resets the account before each
			// one, whatever an earlier test in the collection left behind.
			BackToLobby();
		}

		/// <summary>
		/// Shorthand for the logic that the fixture holds statically; it is the same object in
		/// every test.
		/// </summary>
		static PokerIQLogic Logic { get { return ProgramFixture.Logic; } }

		/// <summary>Waits for a dialog of type T to be shown and returns it.</summary>
		T WaitForDialog<T>(double aSeconds = 10) where T : class
		{
			// Polls until the current dialog is a T; on timeout the message names the dialog shown
			// instead, or "nothing".
			Assert.True(_program.RunUntil(() => CurrentDialog is T, aSeconds), "no " + typeof(T).Name + "; showing " + (CurrentDialog == null ? "nothing" : CurrentDialog.DialogType.ToString()));
			return CurrentDialog as T;
		}

		/// <summary>Back to the lobby: every dialog dismissed, chips and gold as the server's data has them.</summary>
		void BackToLobby()
		{
			// Dialogs are closed before the server-side reset so that none stays over the lobby.
			_program.CloseDialogs();
			Logic.GameController.DevCmd("iddqd_reset");
			// Waits until the model reflects the reset: 250000 chips and 40 gold, the numbers the
			// tests below count from.
			Assert.True(_program.RunUntil(() => Logic.PlayerModel.OwnChipsTotal == 250000 && Logic.PlayerModel.OwnGold == 40 && CurrentDialog == null));
			// Beyond the right numbers, the program must also be in the lobby state.
			Assert.Equal("lobby", StateEngine.CurrentState);
		}

		[Fact]
		public void BuyingTheMissingFortuneItemCompletesTheSetAndPaysItsReward()
		{
			// Set by the reward event to the set's id and the chips it paid; they stay 0 until it
			// fires.
			int setRewarded = 0;
			long setChips = 0;
			FortuneModel.FortuneSetRewardReceivedDelegate listener = (aSetID, aChips) => { setRewarded = aSetID; setChips = aChips; };
			// Subscribed only for this exchange and removed in finally, because the model outlives
			// the test.
			Logic.FortuneModel.FortuneSetRewardReceivedEvent += listener;
			try
			{
				Logic.CommonController.BuyFortuneItem(2, 1);
				// Worked numbers: gold goes from 40 to 25, so item 2 costs 15 gold, and owning it
				// completes set 1.
				Assert.True(_program.RunUntil(() => setRewarded == 1 && Logic.PlayerModel.OwnGold == 25), "no set reward; gold " + Logic.PlayerModel.OwnGold);
			}
			finally
			{
				Logic.FortuneModel.FortuneSetRewardReceivedEvent -= listener;
			}
			// The set's 100000 chips come on top of the reset's 250000, which gives the 350000
			// awaited next.
			Assert.Equal(100000, setChips);
			Assert.True(_program.RunUntil(() => Logic.PlayerModel.OwnChipsTotal == 350000));
			Assert.Contains(Logic.PlayerModel.OwnFortunes, f => f.id == 2);

			// Selling the item gives back 8 gold (25 to 33) and removes it from the owned
			// fortunes.
			Logic.CommonController.SellFortuneItem(2, 1);
			Assert.True(_program.RunUntil(() => Logic.PlayerModel.OwnGold == 33 && !Logic.PlayerModel.OwnFortunes.Any(f => f.id == 2)));
			BackToLobby();
		}

		[Fact]
		public void BuyingBeyondTheGoldAndSellingWhatIsNotOwnedFail()
		{
			// Each failure event hands over a string; null means that event has not fired yet.
			string buyFailed = null, sellFailed = null;
			Action<string> onBuy = r => buyFailed = r, onSell = r => sellFailed = r;
			Logic.CommonController.BuyFortuneItemFailedEvent += onBuy;
			Logic.CommonController.SellFortuneItemFailedEvent += onSell;
			try
			{
				// Both requests are sent before the wait, and each must be refused: item 3 costs
				// more than the 40 gold, and it is not owned.
				Logic.CommonController.BuyFortuneItem(3, 1);
				Logic.CommonController.SellFortuneItem(3, 1);
				Assert.True(_program.RunUntil(() => buyFailed != null && sellFailed != null));
			}
			finally
			{
				Logic.CommonController.BuyFortuneItemFailedEvent -= onBuy;
				Logic.CommonController.SellFortuneItemFailedEvent -= onSell;
			}
			// A refused buy leaves the gold at 40 and item 3 not owned.
			Assert.Equal(40, Logic.PlayerModel.OwnGold);
			Assert.DoesNotContain(Logic.PlayerModel.OwnFortunes, f => f.id == 3);
			BackToLobby();
		}

		[Fact]
		public void FortuneBrowserOpensWithThePlayersFortunesAndCloses()
		{
			IQ.Player own = Logic.IQFront.playersModel.GetOwnUser();
			// Opens the browser on the own user through the UI event bus rather than through a
			// button.
			UIEventManager.Instance.FireFortuneBrowserOpenCloseEvent(FortuneBrowserUIController.FortuneBrowserOpenStates.OPEN, own);
			Assert.True(_program.RunUntil(() => FortuneBrowserUIController.FortuneBrowserOpenState == FortuneBrowserUIController.FortuneBrowserOpenStates.OPEN, 20), "the browser did not open");
			var browser = UnityEngine.Object.FindObjectOfType<FortuneBrowserUIController>();
			// The fields are checked only once the loading indicator is gone.
			Assert.True(_program.RunUntil(() => !browser.LoadingIndicator.activeSelf));
			Assert.False(browser.UserError.activeSelf);
			// The name is shown as the user's first name in upper case, and the user's stats must
			// now be held in the buddy model.
			Assert.Equal(own.firstName.ToUpper(), browser.PlayerName.text);
			Assert.NotNull(Logic.BuddyModel.GetAnyUserStats(own.id));

			// Closing hides the browser's canvas and sets the static open state to CLOSED.
			browser.CloseClicked();
			Assert.True(_program.RunUntil(() => !browser.FortuneBrowserCanvas.gameObject.activeSelf));
			Assert.Equal(FortuneBrowserUIController.FortuneBrowserOpenStates.CLOSED, FortuneBrowserUIController.FortuneBrowserOpenState);
			BackToLobby();
		}

		[Fact]
		public void ClaimingTheFreeChipsInTheShopCreditsThemAndStartsTheWait()
		{
			UnityHost.Call("HeaderStore.ShopButtonClicked");
			// The shop dialog's free-chips product, whose buttons are checked before and after the
			// claim.
			ShopProductFree free = WaitForDialog<ShopDialog>().FreeChipProduct;
			Assert.True(free.ButtonClaim.activeSelf);

			UnityHost.Call("ShopProductFree.ClaimButtonClicked");
			// The free chips are 2000: 250000 becomes 252000.
			Assert.True(_program.RunUntil(() => Logic.PlayerModel.OwnChipsTotal == 252000), "chips " + Logic.PlayerModel.OwnChipsTotal);
			// After the claim, the product swaps its claim button for the wait button.
			Assert.True(_program.RunUntil(() => free.ButtonWait.gameObject.activeSelf && !free.ButtonClaim.activeSelf));
			// The free product with id 1 in the raw list now has seconds to wait before it can be
			// claimed again.
			Assert.True(_program.RunUntil(() => Logic.FortuneModel.FreeProductsRaw.Single(p => p.id == 1).waitsecondsleft > 0));
			// The header's indicator of the free chips waits too, and a refused claim of another free product leaves it so.
			GiftIndicator indicator = UnityEngine.Object.FindObjectOfType<GiftIndicator>();
			Assert.False(indicator.GiftIcon.activeSelf);
			// The refused claim must not restart the free chips' offer, so the icon stays hidden.
			ClaimLowChipsBoostAndSeeItRefused();
			Assert.False(indicator.GiftIcon.activeSelf);
			BackToLobby();
		}

		/// <summary>The low-chips boost is for players below the smallest buy-in only.</summary>
		void ClaimLowChipsBoostAndSeeItRefused()
		{
			// -1 until the failure event fires; the event's first argument is the refused
			// product's id, expected to be 0.
			int refused = -1;
			Action<int, string, int> listener = (aID, aReason, aWait) => refused = aID;
			Logic.CommonController.BuyFreeProductFailedEvent += listener;
			try
			{
				Logic.CommonController.BuyFreeProduct(FreeProduct.FreeProductTypes.LowChips);
				Assert.True(_program.RunUntil(() => refused == 0));
			}
			finally
			{
				// Removed in finally so that a failed wait leaves no listener on the shared
				// controller.
				Logic.CommonController.BuyFreeProductFailedEvent -= listener;
			}
		}

		[Fact]
		public void LowChipsBoostIsRefusedToAPlayerWithChips()
		{
			ClaimLowChipsBoostAndSeeItRefused();
			// The refusal leaves the 250000 chips unchanged.
			Assert.Equal(250000, Logic.PlayerModel.OwnChipsTotal);
			BackToLobby();
		}

		[Fact]
		public void UnpaidPurchaseShowsTheFailureAndCreditsNothing()
		{
			UnityHost.Call("HeaderStore.ShopButtonClicked");
			WaitForDialog<ShopDialog>();
			// Picks the first product slot by its object name; Billing.Store is not set to paid
			// here, so the purchase fails.
			UnityHost.Call("ShopProduct[ProductSlots0].BuyProductClicked");
			ShopStatusDialog status = WaitForDialog<ShopStatusDialog>();
			Assert.True(status.Failure.activeSelf);
			Assert.False(status.Success.activeSelf);
			// The status dialog closes by itself and the shop shows again.
			Assert.True(_program.RunUntil(() => CurrentDialog is ShopDialog), "the failure did not close");
			Assert.Equal(250000, Logic.PlayerModel.OwnChipsTotal);

			BackToLobby();
		}

		[Fact]
		public void DailyChallengesShowAndAFinishedOneIsClaimed()
		{
			UnityHost.Call("DailyChallengeNotification.OpenDailyChallenges");
			DailyChallengesDialog dialog = WaitForDialog<DailyChallengesDialog>();
			// The challenges come from the server after the dialog opens; the wait ends when three
			// slots are filled.
			Assert.True(_program.RunUntil(() => Logic.PlayerModel.DailyChallenges != null && dialog.ChallengeContainer.childCount == 3));
			DailyChallengesSlot slot = dialog.ChallengeContainer.GetChild(0).GetComponent<DailyChallengesSlot>();
			// Claims the first slot; it pays 2000 chips (250000 to 252000), and afterwards its
			// claim button is hidden.
			UnityHost.Call("DailyChallengesSlot[0].ClaimButtonClicked");
			Assert.True(_program.RunUntil(() => Logic.PlayerModel.OwnChipsTotal == 252000));
			Assert.False(slot.ButtonClaim.activeSelf);
			BackToLobby();
		}

		[Fact]
		public void UnfinishedDailyChallengeCannotBeClaimed()
		{
			string failed = null;
			PokerDelegates.StringHandler listener = r => failed = r;
			Logic.UserInfoController.ClaimDailyChallengeFailedEvent += listener;
			try
			{
				// The challenge with key win_round is not finished, so the claim must fail and pay
				// nothing.
				Logic.UserInfoController.ClaimDailyChallengeReward("win_round");
				Assert.True(_program.RunUntil(() => failed != null));
			}
			finally
			{
				Logic.UserInfoController.ClaimDailyChallengeFailedEvent -= listener;
			}
			// The slots take the reason for the key of the challenge that failed.
			Assert.Equal("win_round", failed);
			Assert.Equal(250000, Logic.PlayerModel.OwnChipsTotal);
			BackToLobby();
		}

		[Fact]
		public void PaidPurchaseCreditsTheBundleAndTheRicherStatusAfterARoundIsClaimedOnce()
		{
			// Chips bought in the shop lift the wealth over the next status's limit (1000000).
			DialogManager.ShowDialog(DialogUIControllerActual.DialogsAvailable.Shop);
			ShopDialog shop = WaitForDialog<ShopDialog>();
			// Makes the store report purchases as paid; it is switched off in finally so later
			// purchases fail again, as the unpaid purchase test needs.
			Billing.Store.SetPaidForTest(true);
			try
			{
				// Console output is captured around the purchase so the analytics line can be
				// checked afterwards.
				string output = CaptureOutput(() =>
				{
					shop.BuyProduct(Logic.IQFront.bundleModel.GetBundle("dollar_bundle_l"));
					// The dollar_bundle_l bundle adds 1500000 chips: 250000 becomes 1750000, which
					// is over the 1000000 limit.
					Assert.True(_program.RunUntil(() => Logic.PlayerModel.OwnChipsTotal == 1750000), "chips " + Logic.PlayerModel.OwnChipsTotal);
					WaitForDialog<ClaimChipsAnimationDialog>();
				});
				// The analytics listener reports the purchase as a transaction.
				Assert.Contains("Analytics transaction: dollar_bundle_l", output);
			}
			finally
			{
				Billing.Store.SetPaidForTest(false);
			}
			// Closes the claim animation before the table is loaded.
			_program.CloseDialogs();

			bool ready = false;
			PokerDelegates.VoidHandler onReady = () => ready = true;
			// Folds each time the own seat is to act, so the round ends with no bet from the
			// player.
			PokerDelegates.TurnHandler onTurn = (aIndex, aSeconds, aMinBet, aMaxBet, aMaxFortuneBet, aRaises, aTurnID) =>
			{
				if (aIndex == Logic.GameModel.OwnSlot)
					Logic.RoundController.Fold();
			};
			var claims = new System.Collections.Generic.List<Tuple<bool, long>>();
			// Records every claim result in order, so the test can check that only the first claim
			// pays.
			Action<bool, long> onClaimed = (aSuccess, aReward) => claims.Add(Tuple.Create(aSuccess, aReward));
			Logic.GameModel.GameInitReadyEvent += onReady;
			Logic.RoundModel.TurnEvent += onTurn;
			Logic.CommonController.WealthStatusRewardClaimedEvent += onClaimed;
			try
			{
				// Loads the game scene with GameUIController and then calls GotoNewGame; the
				// game-init event sets ready.
				LoadingUIController.Instance.LoadSceneAndThen(SceneDefinitions.GAME, typeof(GameUIController), Logic.LobbyController.GotoNewGame, 1, 5);
				Assert.True(_program.RunUntil(() => ready && StateEngine.CurrentState == StateEngine.GAME), "the table was not shown");
				// Takes a seat so that a round is played and the new status can be reported.
				Logic.GameController.SitDown(-1, 2000);
				// After the round the server tells of the new status, and the dialog offers its reward.
				WealthStatusAchievedDialog achieved = WaitForDialog<WealthStatusAchievedDialog>(30);
				// Removed once the status dialog shows, so no later turn is folded; finally
				// removes it again in case the wait failed first.
				Logic.RoundModel.TurnEvent -= onTurn;
				achieved.ClaimButtonClicked();
				WaitForDialog<ClaimChipsAnimationDialog>();
				// A second claim straight after the dialog's claim, which must be refused; the two
				// results make the count 2.
				Logic.CommonController.ClaimWealthStatusReward();
				Assert.True(_program.RunUntil(() => claims.Count == 2));
			}
			finally
			{
				// Whatever failed, the listeners are removed and the table is left, and the wait
				// for the lobby lets the next reset start from there.
				Logic.GameModel.GameInitReadyEvent -= onReady;
				Logic.RoundModel.TurnEvent -= onTurn;
				Logic.CommonController.WealthStatusRewardClaimedEvent -= onClaimed;
				_program.CloseDialogs();
				Logic.GameController.LeaveGame();
				Assert.True(_program.RunUntil(() => StateEngine.CurrentState == StateEngine.LOBBY));
			}
			// The first claim pays 100000 chips; the second one fails and pays 0.
			Assert.Equal(Tuple.Create(true, 100000L), claims[0]);
			Assert.Equal(Tuple.Create(false, 0L), claims[1]);
			BackToLobby();
		}

		[Fact]
		public void SoundAndChatTogglesMuteAndHideAndAreKept()
		{
			// Both settings start on, so the first click turns them off.
			PokerConfig.SetSounds(true);
			PokerConfig.SetChat(true);
			var sounds = UnityEngine.Object.FindObjectOfType<HeaderSoundsOnOff>();
			var chat = UnityEngine.Object.FindObjectOfType<HeaderChatOnOff>();
			// Runs the program briefly before the master volume is saved; that saved value is what
			// turning the sound back on must restore.
			_program.Run(0.1);
			float volume = DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel;
			try
			{
				UnityHost.Call("HeaderSoundsOnOff.SoundToggleClicked");
				UnityHost.Call("HeaderChatOnOff.ChatToggleClicked");
				Assert.Equal(0f, DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel);
				Assert.Same(sounds.SoundOffSprite, sounds.Icon.sprite);
				Assert.Same(chat.ChatOffSprite, chat.Icon.sprite);
				// The settings are kept in PlayerPrefs as 0 or 1; the default of 1 makes a missing
				// key fail the check.
				Assert.Equal(0, PlayerPrefs.GetInt("SoundsEnabled", 1));
				Assert.False(PokerConfig.GetChat());
				Assert.Equal(0, PlayerPrefs.GetInt("ChatEnabled", 1));

				// Clicking the components a second time must restore the saved volume, the
				// sound-on icon and the chat setting.
				sounds.SoundToggleClicked();
				chat.ChatToggleClicked();
				Assert.Equal(volume, DarkTonic.MasterAudio.MasterAudio.MasterVolumeLevel);
				Assert.Same(sounds.SoundOnSprite, sounds.Icon.sprite);
				Assert.True(PokerConfig.GetChat());
			}
			finally
			{
				// Restored in finally, because PlayerPrefs keeps the settings for later tests.
				PokerConfig.SetSounds(true);
				PokerConfig.SetChat(true);
			}
			BackToLobby();
		}

		[Fact]
		public void WealthInfoDialogsTwoPagesShowAllSixteenStatuses()
		{
			// The own row of the buddies list, then the mini profile's wealth info.
			UnityHost.Call("HeaderNaviButton[HeaderNaviFriends].OnPointerClick");
			UnityHost.Call("SidebarPlayerSlot[Position 2 (Test)].PlayerSlotClicked");
			UnityHost.Call("SidebarMiniPlayerProfile.WealthInfoButtonClicked");
			WealthStatusInfoDialog dialog = WaitForDialog<WealthStatusInfoDialog>();
			// Each shown tab, clicked, shows its status's wealth; the last tab of the first page gives way to the next page's arrow.
			var shown = new System.Collections.Generic.List<string>();
			// Clicks only the tabs whose Image is enabled, passing each tab's index as a string,
			// and collects the required-wealth text after each click.
			Action clickTabs = () =>
			{
				for (int i = 0; i < dialog.Tabs.Count; i++)
					if (dialog.Tabs[i].GetComponent<UnityEngine.UI.Image>().enabled)
					{
						UnityHost.Call("WealthStatusInfoDialog.WealthTabClicked", i.ToString());
						shown.Add(dialog.WealthRequired.text);
					}
			};
			clickTabs();
			// Moves to the second page, whose visible tabs are then collected the same way.
			UnityHost.Call("WealthStatusInfoDialog.NextWealthStatuses");
			clickTabs();

			// Sixteen different texts show that the two pages together cover every status; indexes
			// 0, 7 and 15 are the first, the last of the first page and the last status.
			Assert.Equal(16, shown.Distinct().Count());
			Assert.Equal("GET WEALTHY AND NOTICED", shown[0]);
			Assert.Equal("$25,000,000+", shown[7]);
			Assert.Equal("$10,000,000,000+", shown[15]);
			// Closes the right side, which the friends button opened, before the reset.
			UIEventManager.Instance.RequestSidebarOpenClose(SidebarUIController.SidebarOpenActions.CLOSE, SidebarUIController.SidebarOpenStates.RIGHT);
			BackToLobby();
		}
	}
}
