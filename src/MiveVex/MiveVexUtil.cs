using System;
using System.Collections.Generic;
using System.Globalization;
using MovementEffects;
using TMPro;
using UnityEngine;

namespace MiveVex
{
    /// <summary>
    /// Small helpers: JavaScript time stamps (milliseconds since the Unix epoch), countdown
    /// strings, number formatting, colours and the coin count-up.
    /// </summary>
    public static class MiveVexUtil
    {
        private static readonly DateTime UnixEpoch = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public static long ToJavascriptTicks(this DateTime dateTime)
        {
            return (long)(dateTime.ToUniversalTime() - UnixEpoch).TotalMilliseconds;
        }

        /// <summary>
        /// HH:MM:SS left until endTime, given in seconds since the epoch; hours may pass 24.
        /// </summary>
        public static string GetRemainTimeString(long endTime)
        {
            long remain = Math.Max(0, endTime - ToJavascriptTicks(DateTime.UtcNow) / 1000);
            return string.Format("{0:D2}:{1:D2}:{2:D2}", remain / 3600, remain / 60 % 60, remain % 60);
        }

        /// <summary>
        /// Days and HH:MM:SS left until endTime, given in JavaScript milliseconds.
        /// </summary>
        public static string GetRemainTimeAndDays(long endTime)
        {
            TimeSpan remain = TimeSpan.FromMilliseconds(Math.Max(0, endTime - ToJavascriptTicks(DateTime.UtcNow)));
            return string.Format("{0}D {1:D2}:{2:D2}:{3:D2}", remain.Days, remain.Hours, remain.Minutes, remain.Seconds);
        }

        public static string NumericFormatCommaString(int value)
        {
            return value.ToString("n0", CultureInfo.InvariantCulture);
        }

        public static Color GetAlphaColor(this Color color, float alpha)
        {
            return new Color(color.r, color.g, color.b, alpha);
        }

        /// <summary>
        /// "#RRGGBBAA" of the colour with the given alpha, for a rich-text colour tag.
        /// </summary>
        public static string ConvertColorToAlpha(this Color color, float alpha)
        {
            return string.Format("#{0:X2}{1:X2}{2:X2}{3:X2}", ToByte(color.r), ToByte(color.g), ToByte(color.b), ToByte(alpha));
        }

        /// <summary>
        /// A colour from 0-255 components.
        /// </summary>
        public static Color ConvertColor(int r, int g, int b, int a)
        {
            return new Color(r / 255f, g / 255f, b / 255f, a / 255f);
        }

        /// <summary>
        /// A colour from "RRGGBBAA" hex.
        /// </summary>
        public static Color ConvertColor(string hexRGBA)
        {
            return ConvertColor(HexByte(hexRGBA, 0), HexByte(hexRGBA, 2), HexByte(hexRGBA, 4), HexByte(hexRGBA, 6));
        }

        /// <summary>
        /// Counts the text from one coin total to another over duration seconds of real time, in
        /// the given colour and with the multiplier's icon, then turns it white and calls back.
        /// </summary>
        public static IEnumerator<float> TextAddAnimationWithMultiplier(TextMeshProUGUI text, int from, int to, float duration, Color color, int multiplier, Action onComplete)
        {
            text.color = color;
            float startTime = Time.realtimeSinceStartup;
            while (Time.realtimeSinceStartup < startTime + duration)
            {
                float progress = (Time.realtimeSinceStartup - startTime) / duration;
                text.text = CoinString(from + (int)((to - from) * progress), multiplier);
                yield return Timing.WaitForOneFrame;
            }

            text.text = CoinString(to, multiplier);
            text.color = Color.white;
            onComplete?.Invoke();
        }

        /// <summary>
        /// Multipliers 2, 3, 4, 5 and 10 have the sprite icons 0 to 4, as the run's coin counter.
        /// </summary>
        private static string CoinString(int value, int multiplier)
        {
            int iconIndex = Array.IndexOf(new[] { 2, 3, 4, 5, 10 }, multiplier);
            if (iconIndex == -1)
            {
                return NumericFormatCommaString(value);
            }
            return string.Format(CultureInfo.InvariantCulture, "<sprite={0}> {1:n0}", iconIndex, value);
        }

        private static int ToByte(float component)
        {
            return Mathf.Clamp(Mathf.RoundToInt(component * 255f), 0, 255);
        }

        private static int HexByte(string hex, int start)
        {
            return int.Parse(hex.Substring(start, 2), NumberStyles.HexNumber);
        }
    }
}
