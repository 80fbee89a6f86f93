// Stand-in for the LeanTween tweening library: tweens and delayed calls run on the engine's simulated
// clock, once a frame. A tween tied to an object stops, without calling back, when the object is
// destroyed or cancelled.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { notUsed, linear, easeOutQuad, easeInOutCubic }

public class LTDescr
{
    internal GameObject target;
    internal double createdAt;
    internal float delay, duration;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Func<Action<float>> begin;   // captures the start value when the tween begins
    internal Action<float> apply;
    internal Action onComplete;

    public LTDescr setEase(LeanTweenType easeType)
    {
        ease = easeType;
        return this;
    }

    public LTDescr setDelay(float delay)
    {
        this.delay = delay;
        return this;
    }

    internal float Eased(float t)
    {
        switch (ease)
        {
            case LeanTweenType.easeOutQuad:
                return 1 - (1 - t) * (1 - t);
            case LeanTweenType.easeInOutCubic:
                return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
            default:
                return t;
        }
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> TWEENS = new List<LTDescr>();

    static LTDescr Add(GameObject target, float time, Func<Action<float>> begin, Action onComplete = null)
    {
        var tween = new LTDescr { target = target, createdAt = Time.time, duration = time, begin = begin, onComplete = onComplete };
        TWEENS.Add(tween);
        return tween;
    }

    static Func<Action<float>> Between(Func<float> get, Action<float> set, float to) => () =>
    {
        float from = get();
        return t => set(from + (to - from) * t);
    };

    static Func<Action<float>> Between(Func<Vector3> get, Action<Vector3> set, Vector3 to) => () =>
    {
        Vector3 from = get();
        return t => set(Vector3.Lerp(from, to, t));
    };

    public static LTDescr delayedCall(float delayTime, Action callback) => Add(null, delayTime, null, callback);

    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback) => Add(gameObject, delayTime, null, callback);

    public static LTDescr moveLocalY(GameObject gameObject, float to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, Between(() => t.localPosition.y, y => t.localPosition = new Vector3(t.localPosition.x, y, t.localPosition.z), to));
    }

    public static LTDescr moveY(RectTransform rectTrans, float to, float time) =>
        Add(rectTrans.gameObject, time, Between(() => rectTrans.anchoredPosition.y, y => rectTrans.anchoredPosition = new Vector2(rectTrans.anchoredPosition.x, y), to));

    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) =>
        Add(rectTrans.gameObject, time, Between(() => rectTrans.localPosition, p => rectTrans.localPosition = p, to));

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        Transform t = gameObject.transform;
        return Add(gameObject, time, Between(() => t.localScale, s => t.localScale = s, to));
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time) => Alpha(rectTrans.GetComponent<Graphic>(), to, time);

    public static LTDescr alphaText(RectTransform rectTransform, float to, float time) => Alpha(rectTransform.GetComponent<Text>(), to, time);

    static LTDescr Alpha(Graphic graphic, float to, float time) =>
        Add(graphic.gameObject, time, Between(() => graphic.color.a, a => graphic.color = new Color(graphic.color.r, graphic.color.g, graphic.color.b, a), to));

    public static LTDescr value(GameObject gameObject, Action<float, float> callOnUpdateRatio, float from, float to, float time) =>
        Add(gameObject, time, () => t => callOnUpdateRatio(from + (to - from) * t, t));

    public static void cancel(GameObject gameObject) => TWEENS.RemoveAll(tween => tween.target == gameObject && !ReferenceEquals(tween.target, null));

    internal static void Reset() => TWEENS.Clear();

    /// <summary>Run by the engine once a frame, after the coroutines.</summary>
    internal static void Update()
    {
        foreach (LTDescr tween in TWEENS.ToArray())
        {
            if (!TWEENS.Contains(tween))
                continue;
            if (!ReferenceEquals(tween.target, null) && tween.target == null)
            {
                TWEENS.Remove(tween);
                continue;
            }
            double elapsed = Time.time - tween.createdAt - tween.delay;
            if (elapsed < 0)
                continue;
            try
            {
                if (tween.apply == null && tween.begin != null)
                    tween.apply = tween.begin();
                float ratio = tween.duration <= 0 ? 1 : Mathf.Clamp01((float)(elapsed / tween.duration));
                tween.apply?.Invoke(tween.Eased(ratio));
                if (ratio < 1)
                    continue;
                TWEENS.Remove(tween);
                tween.onComplete?.Invoke();
            }
            catch (Exception e)
            {
                TWEENS.Remove(tween);
                Debug.LogException(e);
            }
        }
    }
}
