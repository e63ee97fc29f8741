/*
 * Stand-in for the LeanTween tweening library, as the game calls it: tweens of local position, scale,
 * rotation, Image and Text alpha and plain values, with ids, easing, ping-pong loops, on-complete
 * callbacks, cancel, pause and resume. A hidden updater object advances them every frame.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Keeps every live tween in one list that grows as needed, with none of LeanTween's fixed tween
/// limit or descriptor pooling. A hidden updater object advances the tweens; Start creates it on
/// first use.
/// </summary>
public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static int lastId;
    static LeanTweenUpdater updater;

    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localPosition, v => t.localPosition = v, to);
    }

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localPosition.x, x => { Vector3 p = t.localPosition; p.x = x; t.localPosition = p; }, to);
    }

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localPosition.y, y => { Vector3 p = t.localPosition; p.y = y; t.localPosition = p; }, to);
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localScale, v => t.localScale = v, to);
    }

    public static LTDescr scaleY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localScale.y, y => { Vector3 s = t.localScale; s.y = y; t.localScale = s; }, to);
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localEulerAngles.z, z => { Vector3 e = t.localEulerAngles; e.z = z; t.localEulerAngles = e; }, to);
    }

    public static LTDescr rotateLocal(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, () => t.localEulerAngles, v => t.localEulerAngles = v, to);
    }

    public static LTDescr alpha(RectTransform rectTransform, float to, float time)
    {
        Image image = rectTransform.GetComponent<Image>();
        return Add(rectTransform.gameObject, time, () => image.color.a, a => { Color c = image.color; c.a = a; image.color = c; }, to);
    }

    public static LTDescr textAlpha(RectTransform rectTransform, float to, float time)
    {
        Text text = rectTransform.GetComponent<Text>();
        return Add(rectTransform.gameObject, time, () => text.color.a, a => { Color c = text.color; c.a = a; text.color = c; }, to);
    }

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        return Start(new LTDescr(++lastId, gameObject, time, null, v => callOnUpdate(v.x), new Vector3(from, 0, 0), new Vector3(to, 0, 0)));
    }

    public static LTDescr value(GameObject gameObject, Action<Vector2> callOnUpdate, Vector2 from, Vector2 to, float time)
    {
        return Start(new LTDescr(++lastId, gameObject, time, null, v => callOnUpdate(new Vector2(v.x, v.y)), from, to));
    }

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Start(new LTDescr(++lastId, null, delayTime, null, null, Vector3.zero, Vector3.zero)).setOnComplete(callback);
    }

    public static void cancel(int id)
    {
        foreach (LTDescr tween in tweens.ToArray())
            if (tween.id == id)
                Remove(tween);
    }

    public static void cancel(GameObject gameObject)
    {
        foreach (LTDescr tween in tweens.ToArray())
            if (tween.hasTarget && tween.target == gameObject)
                Remove(tween);
    }

    public static void cancelAll()
    {
        foreach (LTDescr tween in tweens.ToArray())
            Remove(tween);
    }

    public static void pauseAll()
    {
        foreach (LTDescr tween in tweens)
            tween.paused = true;
    }

    public static void resumeAll()
    {
        foreach (LTDescr tween in tweens)
            tween.paused = false;
    }

    internal static void ResetAll()
    {
        cancelAll();
        lastId = 0;
        updater = null;
    }

    static LTDescr Add(GameObject gameObject, float time, Func<Vector3> get, Action<Vector3> set, Vector3 to)
    {
        return Start(new LTDescr(++lastId, gameObject, time, get, set, Vector3.zero, to));
    }

    static LTDescr Add(GameObject gameObject, float time, Func<float> get, Action<float> set, float to)
    {
        return Add(gameObject, time, () => new Vector3(get(), 0, 0), v => set(v.x), new Vector3(to, 0, 0));
    }

    static LTDescr Start(LTDescr tween)
    {
        // Unlike LeanTween's updater, this object is not kept across scene loads. After a scene
        // change, tweens stop advancing until the next tween started here creates a new updater.
        if (updater == null)
            updater = new GameObject("LeanTween").AddComponent<LeanTweenUpdater>();
        tweens.Add(tween);
        return tween;
    }

    static void Remove(LTDescr tween)
    {
        tween.done = true;
        tweens.Remove(tween);
    }

    internal static void Update(float deltaTime)
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (tween.done || tween.paused)
                continue;
            if (tween.hasTarget && tween.target == null)
                Remove(tween);
            else if (tween.Advance(deltaTime))
            {
                Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }
}

class LeanTweenUpdater : MonoBehaviour
{
    void Update()
    {
        LeanTween.Update(Time.deltaTime);
    }
}
