/*
 * Keeps process-wide boolean flags per state in a static dictionary and raises ChangedEvent
 * whenever a flag is first set or flips.
 */
using System.Collections.Generic;

public class PlayerState
{
	public enum States : int
	{
		QuickPlay
	}

	private static Dictionary<States, bool> _currentState = new Dictionary<States, bool>();

	public static bool RequestState(States aState, bool aNewValue)
	{
		// Every branch sets isValid to true, so RequestState returns true for every state.
		bool isValid = true;

		switch (aState)
		{
			case States.QuickPlay:
				isValid = true;
				break;
			default:
				isValid = true;
				break;
		};

		if (isValid)
		{
			if (_currentState.ContainsKey(aState))
			{
				bool old = _currentState[aState];
				_currentState[aState] = aNewValue;
				// After the first set, the event fires only when the value actually changes.
				if (old != aNewValue && ChangedEvent != null)
				{
					ChangedEvent(aState, aNewValue, old);
				}
			}
			else
			{
				// On first use the event fires even when the new value is false, with false given
				// as the old value.
				_currentState.Add(aState, aNewValue);
				if (ChangedEvent != null)
				{
					ChangedEvent(aState, aNewValue, false);
				}
			}
			return true;
		}

		return false;
	}

	public static bool CheckState(States aState)
	{
		bool isOn = false;
		// A state that was never requested reads as false, since TryGetValue leaves isOn false.
		_currentState.TryGetValue(aState, out isOn);
		return isOn;
	}

	public delegate void ChangedDelegate(States aState, bool aNewValue, bool aOldValue);
	public static event ChangedDelegate ChangedEvent;
}
