 
/// <summary>
/// Holds a global application state in static fields that start as null. ChangeState moves the
/// current state into OldState, stores the new one and then calls every StateChanged subscriber
/// with both, so the first change reports a null old state.
/// </summary>
public class StateEngine
{
    public static string INIT = "init";
    public static string LOBBY = "lobby";
    public static string GAME = "game";

    static event StateHandler _stateCallback;
    static string _currentState;

    static string _oldState;

    public delegate void StateHandler(string aOldState, string aNewState);

    public static event StateHandler StateChanged
    {
        add { _stateCallback += value; }
        remove { _stateCallback -= value; }
    }

    public static string CurrentState
    {
        get { return _currentState; }
    }

    public static string OldState
    {
        get { return _oldState; }
    }

    public static void ChangeState(string aNewState)
    {
        _oldState = _currentState;
        _currentState = aNewState;
        
        if (_stateCallback != null) _stateCallback(OldState, CurrentState);
    }
}
