/*
 * Holds an analytics event name and optional key/value properties; the dictionary is created on
 * the first AddProperty, so Properties stays null until then.
 */
using System.Collections.Generic;

public class AnalyticsObject
{
    private string _eventName;
    private Dictionary<string, object> _props;

    public AnalyticsObject(string eventName, string aFirstKey = null, object aFirstProperty = null)
    {
        _eventName = eventName;

        if (!string.IsNullOrEmpty(aFirstKey))
        {
            AddProperty(aFirstKey, aFirstProperty);
        }
    }

    public void AddProperty(string aKey, object aValue)
    {
        if (_props == null)
        {
            _props = new Dictionary<string, object>();
        }

        // Dictionary.Add throws on a duplicate key, so each key can be added only once.
        _props.Add(aKey, aValue);
    }

    public string EventName
    {
        get { return _eventName; }
    }

    public Dictionary<string, object> Properties
    {
        get { return _props; }
    }
}
