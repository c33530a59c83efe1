// Stand-in for the LeanTween library: tweens that move (world, local, or a RectTransform's anchored position) and
// scale a GameObject over game time (UnityEngine.Time.deltaTime), with easing, a delay, ping-pong looping and an
// on-complete callback. They are advanced by a hidden MonoBehaviour on a DontDestroyOnLoad GameObject, made the
// first time a tween starts. A tween whose object has been destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Only four ease types exist here, while the library's LeanTweenType has many more, such as
/// easeInQuad and easeOutBounce.
/// </summary>
public enum LeanTweenType
{
    linear,
    easeOutQuad,
    easeInSine,
    easeOutElastic
}

/// <summary>
/// This LTDescr has only these four setters and no id, while the library's LTDescr also has
/// setLoopCount, setOnUpdate, a uniqueId and many other members.
/// </summary>
public class LTDescr
{
    internal enum Kind
    {
        Move,
        MoveLocal,
        MoveAnchored,
        Scale
    }

    internal GameObject target;
    internal Kind kind;
    internal Vector3 from;
    internal Vector3 to;
    internal float time;
    internal float delay;
    internal float passed;
    internal bool started;
    internal bool pingPong;
    internal bool forward = true;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    public LTDescr setLoopPingPong()
    {
        pingPong = true;
        return this;
    }

    internal Vector3 Current()
    {
        switch (kind)
        {
            case Kind.Move:
                return target.transform.position;
            case Kind.MoveLocal:
                return target.transform.localPosition;
            case Kind.MoveAnchored:
                Vector2 anchored = ((RectTransform)target.transform).anchoredPosition;
                return new Vector3(anchored.x, anchored.y, 0f);
            default:
                return target.transform.localScale;
        }
    }

    internal void Apply(Vector3 value)
    {
        switch (kind)
        {
            case Kind.Move:
                target.transform.position = value;
                break;
            case Kind.MoveLocal:
                target.transform.localPosition = value;
                break;
            case Kind.MoveAnchored:
                ((RectTransform)target.transform).anchoredPosition = new Vector2(value.x, value.y);
                break;
            default:
                target.transform.localScale = value;
                break;
        }
    }

    // Advances the tween by dt seconds; returns true when it has finished.
    internal bool Advance(float dt)
    {
        passed += dt;
        if (passed < delay)
        {
            return false;
        }
        if (!started)
        {
            started = true;
            from = Current();
        }
        float ratio = time <= 0f ? 1f : Math.Min(1f, (passed - delay) / time);
        float eased = Ease(ease, forward ? ratio : 1f - ratio);
        Apply(from + (to - from) * eased);
        if (ratio < 1f)
        {
            return false;
        }
        if (pingPong)
        {
            forward = !forward;
            passed = delay;
            return false;
        }
        return true;
    }

    private static float Ease(LeanTweenType type, float t)
    {
        switch (type)
        {
            case LeanTweenType.easeOutQuad:
                return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInSine:
                return 1f - (float)Math.Cos(t * Math.PI / 2.0);
            case LeanTweenType.easeOutElastic:
                if (t <= 0f || t >= 1f)
                {
                    return t <= 0f ? 0f : 1f;
                }
                const double period = 0.3;
                return (float)(Math.Pow(2.0, -10.0 * t) * Math.Sin((t - period / 4.0) * (2.0 * Math.PI) / period) + 1.0);
            default:
                return t;
        }
    }
}

public static class LeanTween
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static LeanTweenRunner runner;

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, LTDescr.Kind.Scale, to, time);
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, LTDescr.Kind.Move, to, time);
    }

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans.gameObject, LTDescr.Kind.MoveAnchored, to, time);
    }

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        return Add(gameObject, LTDescr.Kind.MoveLocal, to, time);
    }

    /// <summary>
    /// Only the GameObject overload exists here, while the library also has isTweening overloads
    /// that take a RectTransform or a tween id.
    /// </summary>
    public static bool isTweening(GameObject gameObject)
    {
        foreach (LTDescr tween in tweens)
        {
            if (tween.target == gameObject)
            {
                return true;
            }
        }
        return false;
    }

    private static LTDescr Add(GameObject gameObject, LTDescr.Kind kind, Vector3 to, float time)
    {
        if (runner == null)
        {
            GameObject host = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(host);
            runner = host.AddComponent<LeanTweenRunner>();
        }
        LTDescr tween = new LTDescr();
        tween.target = gameObject;
        tween.kind = kind;
        tween.to = to;
        tween.time = time;
        tweens.Add(tween);
        return tween;
    }

    internal static void Update(float dt)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.target == null)
            {
                tweens.Remove(tween);
                continue;
            }
            if (tween.Advance(dt))
            {
                tweens.Remove(tween);
                if (tween.onComplete != null)
                {
                    tween.onComplete();
                }
            }
        }
    }
}

// The hidden driver: advances every tween once a frame.
internal class LeanTweenRunner : MonoBehaviour
{
    private void Update()
    {
        LeanTween.Update(Time.deltaTime);
    }
}
