/*
 * Keeps the pending gift list and the list of gift recipient IDs. SetGiftList and
 * SetGiftRecipients replace these lists and raise ChangedEvent with the KeyType of the list that
 * changed. SetGiftsAccepted removes one gift and raises nothing. The model stores the caller's
 * list objects as they are, so Reset and SetGiftsAccepted change those lists. giftRecipients stays
 * null until SetGiftRecipients is first called.
 */
using IQ.JSON;
using SELRANEX;
using System.Collections.Generic;
using System.Linq;

namespace IQ {
    public class GiftModel : Model {
        public delegate void ChangedDelegate(KeyType aKeyType);

        public event ChangedDelegate ChangedEvent;

        public enum KeyType { GiftRecipients, GiftList }

        public IList<GiftInfo> gifts { get; private set; }
        public IList<int> giftRecipients { get; private set; }

        public GiftModel(IQFront aIQ) : base(aIQ) {
            gifts = new List<GiftInfo>();
        }

        public void SetGiftsAccepted(GiftInfo aGift) {
            Debug.LogFormat("Accepted gift {0}", Debug.cat.Model, aGift);
            // If the gift is not in the list, Remove does nothing. Listeners are not told about
            // the removal.
            gifts.Remove(aGift);
        }

        public void SetGiftRecipients(IList<int> aGiftRecipients) {
            Debug.LogFormat("Set gift recipients {0}", Debug.cat.Model, string.Join(", ", aGiftRecipients.Select(gift => gift.ToString()).ToArray()));

            giftRecipients = aGiftRecipients;

            if (ChangedEvent != null)
                ChangedEvent(KeyType.GiftRecipients);
        }

        public void SetGiftList(IList<GiftInfo> aGiftList) {
            Debug.LogFormat("Set gift list:\n\n{0}", Debug.cat.Model, string.Join("\n", aGiftList.Select(gift => gift.ToString()).ToArray()));

            gifts = aGiftList;

            if (ChangedEvent != null)
                ChangedEvent(KeyType.GiftList);
        }

        /// <summary>
        /// Only gifts is cleared. giftRecipients keeps its last value, and no ChangedEvent is
        /// raised.
        /// </summary>
        public override void Reset() {
            if (gifts != null)
                gifts.Clear();
        }
    }
}
