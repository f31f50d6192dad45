/*
 * Keeps string key-value pairs from the server. SetValue and SetValues write over existing keys
 * and raise ChangedEvent with just the pairs that were set, not the whole store. Reset is empty,
 * so stored values survive a reset.
 */
using System.Collections.Generic;

namespace IQ
{
    public class DataModel : Model
    {
        public DataModel(IQFront aIQ) : base(aIQ)
        {
            data = new Dictionary<string, string>();
        }

        public delegate void ChangedDelegate(Dictionary<string, string> aValues);
        public event ChangedDelegate ChangedEvent;

        public IDictionary<string, string> data { get; private set; }

        public void SetValue(string aKey, string aValue)
        {
            data[aKey] = aValue;

            if(ChangedEvent != null)
            {
                // Listeners get a new one-entry dictionary holding only this pair.
                Dictionary<string, string> myVal = new Dictionary<string, string>();
                myVal.Add(aKey, aValue);
                ChangedEvent(myVal);
            }
            
        }

        public void SetValues(Dictionary<string, string> aValues)
        {
            foreach (var key in aValues.Keys)
            {
                data[key] = aValues[key];
            }

            if (ChangedEvent != null)
            {
                // Listeners get the caller's own dictionary, not the merged data.
                ChangedEvent(aValues);
            }
        }

        public override void Reset()
        {
        }
    }
}
