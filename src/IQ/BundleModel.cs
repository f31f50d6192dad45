/*
 * Keeps the bundle list from the server together with an index by bundle id. SetBundles stores the
 * given list itself, adds each bundle to the index and raises ChangedEvent. The index is not
 * emptied first, so ids from an earlier call stay retrievable until Reset runs.
 */
using System.Collections.Generic;

namespace IQ
{
    public class BundleModel : Model
    {
        public BundleModel(IQFront aIQ) : base(aIQ) 
        {
            SELRANEX.Debug.Log("Created BundleModel");
            bundles = new List<Bundle>();
            _bundlesDictionary = new Dictionary<string, Bundle>();
        }

        public delegate void ChangedDelegate();
        public event ChangedDelegate ChangedEvent;
        private IDictionary<string, Bundle> _bundlesDictionary;

        public IList<Bundle> bundles { get; private set; }

        public void SetBundles(IList<Bundle> aBundles)
        {
            bundles = aBundles;
            foreach (var bundle in bundles)
            {
                // A repeated id overwrites the earlier entry, so the last bundle with that id
                // wins.
                _bundlesDictionary[bundle.id] = bundle;
            }

            if (ChangedEvent != null)
            {
                ChangedEvent();
            }
        }

        public Bundle GetBundle(string aBundleID)
        {
            // This only warns; the lookup below still runs and returns null.
            if (_bundlesDictionary.Count == 0)
            {
                SELRANEX.Debug.LogWarning("There are no bundles. Verify that server has sent active bundle list. Returning null.");
            }

            Bundle bundle = null;
            // TryGetValue leaves bundle null when the id is not indexed, so callers get null
            // rather than an exception.
            _bundlesDictionary.TryGetValue(aBundleID, out bundle);
            return bundle;
        }

        public override void Reset()
        {
            // Clears the list object that was passed to SetBundles, because it was stored as is.
            bundles.Clear();
            _bundlesDictionary.Clear();
        }
    }
}
