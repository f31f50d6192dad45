// Stand-in for the Loom main-thread dispatcher: actions queued from any thread run in the next frame's Update on one DontDestroyOnLoad object; one that throws is logged and the rest still run.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Loom : MonoBehaviour
{
    private static Loom _current;
    private static readonly List<Action> _actions = new List<Action>();

    public static Loom Current
    {
        get
        {
            Initialize();
            return _current;
        }
    }

    public static void Initialize()
    {
        if (_current != null)
            return;
        var g = new GameObject("Loom");
        DontDestroyOnLoad(g);
        _current = g.AddComponent<Loom>();
    }

    public static void QueueOnMainThread(Action action)
    {
        lock (_actions)
            _actions.Add(action);
    }

    void Update()
    {
        Action[] current;
        lock (_actions)
        {
            current = _actions.ToArray();
            _actions.Clear();
        }
        foreach (var action in current)
        {
            try { action(); }
            catch (Exception e) { Debug.LogException(e); }
        }
    }
}
