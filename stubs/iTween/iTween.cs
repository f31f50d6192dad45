// Stand-in for iTween: a tween is a component on its target that moves, turns or scales it over frames (linear, whatever the ease) and then sends its "oncomplete" message.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, linear, spring }

    private string _type;
    private Hashtable _args;
    private Func<Transform, Action<float>> _begin;
    private Action<float> _apply;
    private float _passed;
    private bool _stopped;

    public static Hashtable Hash(params object[] args)
    {
        var hash = new Hashtable();
        // An odd count drops the last argument without a word here, while iTween's Hash logs an
        // error and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
            hash[args[i]] = args[i + 1];
        return hash;
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        var to = (Vector3)args["position"];
        Launch(target, "move", args, t => { var from = t.position; return r => t.position = Vector3.Lerp(from, to, r); });
    }

    public static void RotateTo(GameObject target, Hashtable args)
    {
        var to = Quaternion.Euler((Vector3)args["rotation"]);
        Launch(target, "rotate", args, t => { var from = t.rotation; return r => t.rotation = Quaternion.Slerp(from, to, r); });
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        var to = (Vector3)args["scale"];
        Launch(target, "scale", args, t => { var from = t.localScale; return r => t.localScale = Vector3.Lerp(from, to, r); });
    }

    public static void Stop(GameObject target)
    {
        foreach (var tween in target.GetComponents<iTween>())
            tween.Stop();
    }

    /// <summary>As in iTween, a new tween replaces a running one of the same kind on the target.</summary>
    private static void Launch(GameObject aTarget, string aType, Hashtable aArgs, Func<Transform, Action<float>> aBegin)
    {
        foreach (var running in aTarget.GetComponents<iTween>())
            if (running._type == aType)
                running.Stop();
        var tween = aTarget.AddComponent<iTween>();
        tween._type = aType;
        tween._args = aArgs;
        tween._begin = aBegin;
    }

    private float Arg(string aKey, float aDefault)
    {
        return _args.ContainsKey(aKey) ? Convert.ToSingle(_args[aKey]) : aDefault;
    }

    private void Stop()
    {
        _stopped = true;
        Destroy(this);
    }

    void Update()
    {
        if (_stopped || _begin == null)
            return;
        _passed += Time.deltaTime;
        // Only delay and time are read here; iTween also honours keys such as speed, easetype and
        // looptype, which this stub ignores.
        float delay = Arg("delay", 0f), time = Arg("time", 1f);
        if (_passed < delay)
            return;
        if (_apply == null)
            _apply = _begin(transform);
        float ratio = time > 0 ? Mathf.Clamp01((_passed - delay) / time) : 1f;
        _apply(ratio);
        if (ratio < 1)
            return;
        Stop();
        if (_args.ContainsKey("oncomplete"))
        {
            var receiver = _args["oncompletetarget"] as GameObject ?? gameObject;
            receiver.SendMessage((string)_args["oncomplete"], _args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        }
    }
}
