// Stand-in for LeanTween, a tweening library that no registry serves: move() really moves the object
// to the target over the time given (scaled time, with the chosen easing) and then calls the
// completion callback, driven each frame by this behaviour, which lives on a kept object of its own.
using System;
using System.Collections.Generic;
using UnityEngine;

public class LeanTween : MonoBehaviour
{
    static LeanTween _instance;

    readonly List<LTDescr> _tweens = new List<LTDescr>();

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        if (_instance == null)
        {
            _instance = new GameObject("LeanTween").AddComponent<LeanTween>();
            DontDestroyOnLoad(_instance);
        }
        var tween = new LTDescr(gameObject, to, time);
        _instance._tweens.Add(tween);
        return tween;
    }

    void Update()
    {
        foreach (LTDescr tween in _tweens.ToArray())
        {
            if (tween.Advance(Time.deltaTime))
                _tweens.Remove(tween);
        }
    }
}

public class LTDescr
{
    readonly GameObject _target;
    readonly Vector3 _from;
    readonly Vector3 _to;
    readonly float _time;
    float _elapsed;
    Func<float, float> _ease = t => t;
    Action<object> _onComplete;
    object _onCompleteParam;

    internal LTDescr(GameObject target, Vector3 to, float time)
    {
        _target = target;
        _from = target.transform.position;
        _to = to;
        _time = time;
    }

    public LTDescr setOnComplete(Action<object> onComplete, object onCompleteParam)
    {
        _onComplete = onComplete;
        _onCompleteParam = onCompleteParam;
        return this;
    }

    public LTDescr setEaseInQuad()
    {
        _ease = t => t * t;
        return this;
    }

    public LTDescr setEaseInOutQuad()
    {
        _ease = t => t < 0.5f ? 2 * t * t : 1 - 2 * (1 - t) * (1 - t);
        return this;
    }

    /// <summary>
    /// Moves the target on; true once the tween is over, or its target is gone.
    /// </summary>
    internal bool Advance(float deltaTime)
    {
        if (_target == null)
            return true;
        _elapsed += deltaTime;
        float ratio = _time > 0 ? Mathf.Clamp01(_elapsed / _time) : 1;
        _target.transform.position = Vector3.Lerp(_from, _to, _ease(ratio));
        if (ratio < 1)
            return false;
        _onComplete?.Invoke(_onCompleteParam);
        return true;
    }
}
