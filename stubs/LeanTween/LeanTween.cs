// Stand-in for LeanTween: tweens run over frames on a hidden updater object (linear, whatever the ease), set the values they tween and call their completion callbacks.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { linear, easeOutQuad, easeInOutQuad, easeInCubic, easeInSine, easeInQuart, easeOutQuart, easeInQuint, easeOutQuint, easeOutBounce }

public class LTDescr
{
    private static int _lastId;

    private readonly Func<Action<float>> _begin;
    private readonly float _time;
    private Action<float> _apply;
    private float _delay, _passed;
    private int _legs = 1;
    private bool _back;
    private Action _onComplete;
    private Action<object> _onCompleteObject;
    private object _onCompleteParam;

    internal LTDescr(GameObject aTarget, float aTime, Func<Action<float>> aBegin)
    {
        id = ++_lastId;
        target = aTarget;
        _time = aTime;
        _begin = aBegin;
    }

    public int id { get; private set; }
    internal GameObject target { get; private set; }

    public LTDescr setEase(LeanTweenType easeType) { return this; }
    public LTDescr setEase(AnimationCurve easeCurve) { return this; }
    public LTDescr setDelay(float delay) { _delay = delay; return this; }
    public LTDescr setOnComplete(Action onComplete) { _onComplete = onComplete; return this; }
    public LTDescr setOnComplete(Action<object> onComplete) { _onCompleteObject = onComplete; return this; }
    public LTDescr setOnCompleteParam(object onCompleteParam) { _onCompleteParam = onCompleteParam; return this; }

    /// <summary>Runs there and back the given number of times.</summary>
    public LTDescr setLoopPingPong(int loops) { _legs = 2 * loops; return this; }

    /// <summary>Advances the tween by a frame; true once it has ended.</summary>
    internal bool Advance(float aDeltaTime)
    {
        if (_delay > 0)
        {
            _delay -= aDeltaTime;
            if (_delay > 0)
                return false;
            aDeltaTime = -_delay;
        }
        if (_apply == null)
            _apply = _begin();
        _passed += aDeltaTime;
        float ratio = _time > 0 ? Mathf.Clamp01(_passed / _time) : 1f;
        _apply(_back ? 1 - ratio : ratio);
        // A loop count of zero or less ends the tween after its first forward leg here, whereas
        // LeanTween treats a negative loop count as looping without end.
        if (ratio < 1 || --_legs > 0)
        {
            if (ratio >= 1) { _back = !_back; _passed = 0; }
            return false;
        }
        return true;
    }

    internal void Complete()
    {
        if (_onComplete != null)
            _onComplete();
        if (_onCompleteObject != null)
            _onCompleteObject(_onCompleteParam);
    }
}

public class LeanTween : MonoBehaviour
{
    private static readonly List<LTDescr> _tweens = new List<LTDescr>();
    private static LeanTween _updater;

    private static LTDescr Push(GameObject aTarget, float aTime, Func<Action<float>> aBegin)
    {
        if (_updater == null)
        {
            var g = new GameObject("~LeanTween");
            DontDestroyOnLoad(g);
            _updater = g.AddComponent<LeanTween>();
        }
        var tween = new LTDescr(aTarget, aTime, aBegin);
        _tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (var tween in _tweens.ToArray())
        {
            if (!_tweens.Contains(tween))
                continue;
            if (tween.target == null)
                _tweens.Remove(tween);
            else if (tween.Advance(Time.deltaTime))
            {
                _tweens.Remove(tween);
                tween.Complete();
            }
        }
    }

    public static void cancel(GameObject gameObject)
    {
        _tweens.RemoveAll(t => t.target == gameObject);
    }

    public static void cancel(GameObject gameObject, int uniqueId)
    {
        _tweens.RemoveAll(t => t.target == gameObject && t.id == uniqueId);
    }

    /// <summary>The running tween with this id, or null once it has ended or been cancelled.</summary>
    public static LTDescr description(int uniqueId)
    {
        return _tweens.FirstOrDefault(t => t.id == uniqueId);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Push(gameObject, time, () => r => callOnUpdate(Mathf.Lerp(from, to, r)));
    }

    public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time)
    {
        return Push(gameObject, time, () => r => callOnUpdate(Vector2.Lerp(from, to, r)));
    }

    /// <summary>Fades the Graphic (Image, Text) on the RectTransform, else its CanvasGroup.</summary>
    public static LTDescr alpha(RectTransform rectTrans, float to, float time)
    {
        return Push(rectTrans.gameObject, time, () =>
        {
            var graphic = rectTrans.GetComponent<Graphic>();
            var group = rectTrans.GetComponent<CanvasGroup>();
            float from = graphic != null ? graphic.color.a : (group != null ? group.alpha : to);
            return r =>
            {
                if (graphic != null)
                {
                    var c = graphic.color;
                    c.a = Mathf.Lerp(from, to, r);
                    graphic.color = c;
                }
                else if (group != null)
                    group.alpha = Mathf.Lerp(from, to, r);
            };
        });
    }

    public static LTDescr textColor(RectTransform rectTransform, Color to, float time)
    {
        return Push(rectTransform.gameObject, time, () =>
        {
            var text = rectTransform.GetComponent<Text>();
            var from = text != null ? text.color : to;
            return r => { if (text != null) text.color = Color.Lerp(from, to, r); };
        });
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Push(gameObject, time, () => { var from = t.position; return r => t.position = Vector3.Lerp(from, to, r); });
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Push(gameObject, time, () => { var from = t.localPosition; return r => t.localPosition = Vector3.Lerp(from, to, r); });
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        return Push(gameObject, time, () =>
        {
            float from = t.localPosition.x;
            return r => { var p = t.localPosition; p.x = Mathf.Lerp(from, to, r); t.localPosition = p; };
        });
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        var t = gameObject.transform;
        return Push(gameObject, time, () =>
        {
            float from = t.localPosition.y;
            return r => { var p = t.localPosition; p.y = Mathf.Lerp(from, to, r); t.localPosition = p; };
        });
    }

    /// <summary>Moves through the path's points; as in LeanTween the first and last points only steer, so the path runs from the second to the last but one.</summary>
    public static LTDescr moveSpline(GameObject gameObject, Vector3[] to, float time)
    {
        var t = gameObject.transform;
        var path = to.Length > 2 ? to.Skip(1).Take(to.Length - 2).ToArray() : to;
        return Push(gameObject, time, () => r =>
        {
            float f = r * (path.Length - 1);
            int i = Math.Max(0, Math.Min((int)f, path.Length - 2));
            t.position = path.Length > 1 ? Vector3.Lerp(path[i], path[i + 1], f - i) : path[0];
        });
    }

    /// <summary>Turns the RectTransform by the given degrees around its z axis.</summary>
    public static LTDescr rotate(RectTransform rectTrans, float to, float time)
    {
        return rotateAroundLocal(rectTrans, Vector3.forward, to, time);
    }

    public static LTDescr rotateAroundLocal(RectTransform rectTrans, Vector3 axis, float add, float time)
    {
        return Push(rectTrans.gameObject, time, () =>
        {
            var from = rectTrans.localRotation;
            return r => rectTrans.localRotation = from * Quaternion.AngleAxis(add * r, axis);
        });
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Push(gameObject, time, () => { var from = t.localEulerAngles; return r => t.localEulerAngles = Vector3.Lerp(from, to, r); });
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var t = gameObject.transform;
        return Push(gameObject, time, () => { var from = t.localScale; return r => t.localScale = Vector3.Lerp(from, to, r); });
    }
}
