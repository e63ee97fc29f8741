/*
 * Stand-in for LeanTween's tween descriptor: one running tween with its id, ease, ping-pong loops and
 * on-complete callback. It takes its start value from the target when it first runs.
 */
using System;
using UnityEngine;

/// <summary>
/// Holds one tween's progress. LeanTween.Update calls Advance on each frame the tween is not
/// paused; the first call reads the start value from the target, and each call eases between start
/// and end, reversing on each ping-pong leg.
/// </summary>
public class LTDescr
{
    public readonly int id;
    internal readonly GameObject target;
    internal readonly bool hasTarget;
    internal bool paused, done;
    internal Action onComplete;

    readonly float time;
    readonly Func<Vector3> getFrom;
    readonly Action<Vector3> apply;
    Vector3 from, to;
    LeanTweenType ease = LeanTweenType.linear;
    int pingPongLoops;
    bool started, back;
    float passed;

    internal LTDescr(int id, GameObject target, float time, Func<Vector3> getFrom, Action<Vector3> apply, Vector3 from, Vector3 to)
    {
        this.id = id;
        this.target = target;
        hasTarget = !ReferenceEquals(target, null);
        this.time = time;
        this.getFrom = getFrom;
        this.apply = apply;
        this.from = from;
        this.to = to;
    }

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

    /// <summary>Runs there and back <paramref name="loops"/> times, then completes.</summary>
    public LTDescr setLoopPingPong(int loops)
    {
        pingPongLoops = loops;
        return this;
    }

    /// <summary>Moves the tween on by deltaTime; true once it has finished.</summary>
    internal bool Advance(float deltaTime)
    {
        if (!started)
        {
            started = true;
            if (getFrom != null)
                from = getFrom();
        }
        passed += deltaTime;
        float ratio = passed >= time - 1e-5f ? 1 : passed / time;
        if (apply != null)
            apply(from + (to - from) * Ease(ease, back ? 1 - ratio : ratio));
        if (ratio < 1)
            return false;
        // A loop count of 0 ends the tween after one pass, whereas LeanTween's setLoopPingPong(0)
        // ping-pongs without end.
        if (pingPongLoops == 0)
            return true;
        passed -= time;
        back = !back;
        return !back && --pingPongLoops == 0;
    }

    static float Ease(LeanTweenType type, float t)
    {
        const float c1 = 1.70158f, c3 = c1 + 1;
        switch (type)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return t * (2 - t);
            case LeanTweenType.easeInSine: return 1 - Mathf.Cos(t * Mathf.PI / 2);
            case LeanTweenType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2);
            case LeanTweenType.easeInOutSine: return (1 - Mathf.Cos(t * Mathf.PI)) / 2;
            case LeanTweenType.easeOutQuint: return 1 - Mathf.Pow(1 - t, 5);
            case LeanTweenType.easeInOutQuint: return t < 0.5f ? 16 * Mathf.Pow(t, 5) : 1 - Mathf.Pow(2 - 2 * t, 5) / 2;
            case LeanTweenType.easeInBack: return c3 * t * t * t - c1 * t * t;
            case LeanTweenType.easeOutBack: return 1 + c3 * Mathf.Pow(t - 1, 3) + c1 * Mathf.Pow(t - 1, 2);
            case LeanTweenType.easeOutElastic:
                return t <= 0 ? 0 : t >= 1 ? 1 : Mathf.Pow(2, -10 * t) * Mathf.Sin((t * 10 - 0.75f) * (2 * Mathf.PI / 3)) + 1;
            case LeanTweenType.easeOutBounce:
                const float n = 7.5625f, d = 2.75f;
                if (t < 1 / d) return n * t * t;
                if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                t -= 2.625f / d;
                return n * t * t + 0.984375f;
            default: return t;
        }
    }
}
