// Stand-in for the LeanTween tweening asset (LeanTween, LTDescr): tweens run in the engine's frame loop.
using System;
using System.Collections.Generic;
using StandIns;
using UnityEngine;

/// <summary>
/// One tween: on its first frame it takes its start values, then each frame it moves by the ratio
/// of time passed (eased), calls onUpdate, and at the end onComplete. It stops when its target is
/// destroyed.
/// </summary>
public class LTDescr
{
    internal UnityEngine.Object target;
    // Takes the start values; returns the distance to cover (for setSpeed).
    internal Func<float> begin;
    internal Action<float> apply;
    internal float time;
    internal bool orientToPath;

    private float passed;
    private float speed;
    private bool hasBegun;
    private bool ignoreTimeScale;
    private Func<float, float> ease = ratio => ratio;
    private Action onComplete;
    private Action<float> onUpdate;

    /// <summary>
    /// The tween's time becomes its distance divided by this speed.
    /// </summary>
    public LTDescr setSpeed(float speed)
    {
        this.speed = speed;
        return this;
    }

    public LTDescr setOrientToPath(bool doesOrient)
    {
        orientToPath = doesOrient;
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }

    public LTDescr setEaseOutBack()
    {
        ease = ratio => LeanTween.easeOutBack(0f, 1f, ratio);
        return this;
    }

    public LTDescr setIgnoreTimeScale(bool useUnScaledTime)
    {
        ignoreTimeScale = useUnScaledTime;
        return this;
    }

    /// <summary>
    /// Moves one frame; false once the tween has ended.
    /// </summary>
    internal bool Update()
    {
        if (target == null)
        {
            return false;
        }
        if (!hasBegun)
        {
            hasBegun = true;
            float distance = begin();
            if (speed > 0f)
            {
                time = distance / speed;
            }
        }
        passed += ignoreTimeScale ? Time.unscaledDeltaTime : Time.deltaTime;
        float ratio = time > 0f ? Mathf.Clamp01(passed / time) : 1f;
        float eased = ease(ratio);
        apply(eased);
        onUpdate?.Invoke(eased);
        if (ratio < 1f)
        {
            return true;
        }
        onComplete?.Invoke();
        return false;
    }
}

public class LeanTween : MonoBehaviour
{
    private static readonly List<LTDescr> tweens = new List<LTDescr>();
    private static readonly FrameHook hook = new FrameHook(Tick);

    /// <summary>
    /// Moves the anchored x of a UI element.
    /// </summary>
    public static LTDescr moveX(RectTransform rectTrans, float to, float time)
    {
        float from = 0f;
        var tween = new LTDescr { target = rectTrans, time = time };
        tween.begin = () =>
        {
            from = rectTrans.anchoredPosition.x;
            return Mathf.Abs(to - from);
        };
        tween.apply = ratio => rectTrans.anchoredPosition = new Vector2(from + (to - from) * ratio, rectTrans.anchoredPosition.y);
        return Add(tween);
    }

    /// <summary>
    /// Moves along a bezier path given as groups of four points: start, two controls, end.
    /// </summary>
    public static LTDescr move(GameObject gameObject, Vector3[] to, float time)
    {
        Transform trans = gameObject.transform;
        var tween = new LTDescr { target = gameObject, time = time };
        tween.begin = () => PathLength(to);
        tween.apply = ratio =>
        {
            Vector3 position = PointOnPath(to, ratio);
            if (tween.orientToPath && position != trans.position)
            {
                trans.LookAt(position);
            }
            trans.position = position;
        };
        return Add(tween);
    }

    public static float easeOutExpo(float start, float end, float val)
    {
        return start + (end - start) * (1f - Mathf.Pow(2f, -10f * val));
    }

    public static float easeOutBack(float start, float end, float val, float overshoot = 1f)
    {
        float s = 1.70158f * overshoot;
        val -= 1f;
        return start + (end - start) * (val * val * ((s + 1f) * val + s) + 1f);
    }

    public static float easeInBack(float start, float end, float val, float overshoot = 1f)
    {
        float s = 1.70158f * overshoot;
        return start + (end - start) * val * val * ((s + 1f) * val - s);
    }

    private static LTDescr Add(LTDescr tween)
    {
        if (!hook.Ensure())
        {
            tweens.Clear();
        }
        tweens.Add(tween);
        return tween;
    }

    private static void Tick()
    {
        foreach (LTDescr tween in tweens.ToArray())
        {
            if (!tween.Update())
            {
                tweens.Remove(tween);
            }
        }
    }

    /// <summary>
    /// The path's point at ratio 0..1, each bezier taking an equal share of the ratio.
    /// </summary>
    private static Vector3 PointOnPath(Vector3[] path, float ratio)
    {
        int curves = path.Length / 4;
        float place = Mathf.Clamp01(ratio) * curves;
        int curve = Mathf.Min((int)place, curves - 1);
        float t = place - curve;
        float u = 1f - t;
        int i = curve * 4;
        return u * u * u * path[i] + 3f * u * u * t * path[i + 1] + 3f * u * t * t * path[i + 2] + t * t * t * path[i + 3];
    }

    private static float PathLength(Vector3[] path)
    {
        const int samples = 20;
        int steps = samples * (path.Length / 4);
        float length = 0f;
        for (int i = 1; i <= steps; i++)
        {
            length += Vector3.Distance(PointOnPath(path, (i - 1f) / steps), PointOnPath(path, (float)i / steps));
        }
        return length;
    }
}
