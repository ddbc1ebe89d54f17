// Stand-in for Unity's UnityEngine.Gradient, GradientColorKey and GradientAlphaKey (colour ramps, blended).
using System;

namespace UnityEngine
{
    /// <summary>
    /// Sorts copies of the keys by time and lerps colour and alpha apart between the keys around
    /// the time, holding the end values outside them; any number of keys is kept, where Unity
    /// allows at most eight of each.
    /// </summary>
    public struct GradientColorKey
    {
        public Color color;
        public float time;

        public GradientColorKey(Color col, float time)
        {
            color = col;
            this.time = time;
        }
    }

    public struct GradientAlphaKey
    {
        public float alpha;
        public float time;

        public GradientAlphaKey(float alpha, float time)
        {
            this.alpha = alpha;
            this.time = time;
        }
    }

    public class Gradient
    {
        // a new gradient is white and opaque from 0 to 1, as in Unity
        public GradientColorKey[] colorKeys { get; set; } = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
        public GradientAlphaKey[] alphaKeys { get; set; } = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

        public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
        {
            this.colorKeys = colorKeys;
            this.alphaKeys = alphaKeys;
        }

        public Color Evaluate(float time)
        {
            GradientColorKey[] ck = Sorted(colorKeys, k => k.time);
            GradientAlphaKey[] ak = Sorted(alphaKeys, k => k.time);
            Color c = ck.Length == 0 ? Color.white : Blend(ck, time, k => k.time, k => k.color, Color.LerpUnclamped);
            c.a = ak.Length == 0 ? 1f : Blend(ak, time, k => k.time, k => k.alpha, Mathf.LerpUnclamped);
            return c;
        }

        private static K[] Sorted<K>(K[] keys, Func<K, float> time)
        {
            K[] copy = (K[])(keys ?? new K[0]).Clone();
            Array.Sort(copy, (p, q) => time(p).CompareTo(time(q)));
            return copy;
        }

        private static V Blend<K, V>(K[] keys, float t, Func<K, float> time, Func<K, V> value, Func<V, V, float, V> lerp)
        {
            if (t <= time(keys[0]))
            {
                return value(keys[0]);
            }
            for (int i = 1; i < keys.Length; i++)
            {
                if (t <= time(keys[i]))
                {
                    float span = time(keys[i]) - time(keys[i - 1]);
                    float f = span > 0f ? (t - time(keys[i - 1])) / span : 1f;
                    return lerp(value(keys[i - 1]), value(keys[i]), f);
                }
            }
            return value(keys[keys.Length - 1]);
        }
    }
}
