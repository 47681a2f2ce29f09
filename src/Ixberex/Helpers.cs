/*
 * Shared static helpers: extension methods for strings, game objects, transforms and scroll views,
 * parsers from separated text to vectors and int lists, a formatter that shortens big amounts with
 * unit suffixes, a seed holder for Unity's random generator and a key-to-text substitution helper.
 * Apart from the stored seed and each RegexHelper's own getter map, they keep no state, so calls
 * need no particular order.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

namespace Ixberex
{
    public static class UnityExtensions
    {
        /// <summary>
        /// Enum.Parse is case-sensitive here and throws when value names no member of T.
        /// </summary>
        public static T GetStringEnum<T>(this string value)
        {
            return (T)Enum.Parse(typeof(T), value);
        }

        /// <summary>
        /// Milliseconds since 1970-01-01 UTC, as text.
        /// </summary>
        public static string GetTimeStamp()
        {
            return ((long)(DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc)).TotalMilliseconds).ToString();
        }

        public static void SetPos(this GameObject obj, Vector3 pos)
        {
            obj.transform.position = pos;
        }

        public static void SetLocalPos(this GameObject obj, Vector3 pos)
        {
            obj.transform.localPosition = pos;
        }

        public static void SetAllLayer(this GameObject obj, int layer)
        {
            obj.layer = layer;
            // The recursion gives the layer to every descendant, not just to the direct children.
            foreach (Transform child in obj.transform)
            {
                child.gameObject.SetAllLayer(layer);
            }
        }

        public static List<Transform> GetChildTrsList(this Transform trs)
        {
            var list = new List<Transform>();
            foreach (Transform child in trs)
            {
                list.Add(child);
            }
            return list;
        }

        public static T AddMissingComponent<T>(this GameObject obj) where T : Component
        {
            return obj.GetComponent<T>() ?? obj.AddComponent<T>();
        }

        public static double GetPowNumber(this float value, int pow)
        {
            return Math.Pow(value, pow);
        }

        public static Tweener DoScrollHorizontal(this ScrollRect scroll, float target, float duration)
        {
            // SetTarget links the tween to the scroll view, so DOTween calls that take the scroll
            // view as target, such as Kill, reach this tween.
            return DOTween.To(() => scroll.horizontalNormalizedPosition, v => scroll.horizontalNormalizedPosition = v, target, duration).SetTarget(scroll);
        }

        /// <summary>
        /// Shows the rewarded ad of this reward id; callback gets the show and reward results.
        /// </summary>
        public static void ClickRewardBonus(this string rewardID, AdDisplayer.AdDisplayerBuilder.AdShowResultDelegate callback)
        {
            // The click is logged before the ad is requested. The one id serves as placement,
            // reward and tag, and force-show skips the check against the configured placements.
            TMonoSingleton<DataAnalysisMgr>.S.CustomEvent("BonusClicked", rewardID);
            AdDisplayer.Builder()
                .SetPlacementID(rewardID)
                .SetRewardID(rewardID)
                .SetForceShow(true)
                .SetOnAdShowResultCallback(callback)
                .Show(rewardID);
        }
    }

    public static class Helper
    {
        public static Vector3 String2Vector3(string value, char separator)
        {
            string[] parts = value.Split(separator);
            float[] v = new float[3];
            // Parts past the third are ignored and missing ones stay 0, so "1,2" with ',' gives
            // (1, 2, 0). The invariant culture makes '.' the decimal mark.
            for (int i = 0; i < parts.Length && i < 3; i++)
            {
                v[i] = float.Parse(parts[i], CultureInfo.InvariantCulture);
            }
            return new Vector3(v[0], v[1], v[2]);
        }

        public static List<int> String2ListInt(string value, string separator)
        {
            var list = new List<int>();
            // Empty parts are dropped, so "1,,2" gives [1, 2] and an empty value gives an empty
            // list.
            foreach (string part in value.Split(new[] { separator }, StringSplitOptions.RemoveEmptyEntries))
            {
                list.Add(int.Parse(part, CultureInfo.InvariantCulture));
            }
            return list;
        }
    }

    public static class StringHelper
    {
        private static readonly string[] UNITS = { "K", "M", "B", "T", "aa", "ab", "ac", "ad", "ae", "af" };

        /// <summary>
        /// Below 100000 the plain number; above it thousands with a unit and two decimals,
        /// e.g. 1234567 gives "1.23M".
        /// </summary>
        public static string FormatBigMoney(BigInteger value)
        {
            // The incoming value is turned into System.Numerics.BigInteger through its decimal
            // text.
            var v = System.Numerics.BigInteger.Parse(value.ToString());
            if (System.Numerics.BigInteger.Abs(v) < 100000)
            {
                return v.ToString();
            }
            int unit = -1;
            var whole = v;
            // Divides by 1000 while a million or more remains, moving one unit per step, and does
            // the last division in decimal to keep two decimals. For 987654321, one step gives
            // 987654 with unit 0, then 987.654 with unit 1, which is floored to "987.65M".
            while (System.Numerics.BigInteger.Abs(whole) >= 1000000 && unit < UNITS.Length - 1)
            {
                whole /= 1000;
                unit++;
            }
            decimal shown = (decimal)whole / 1000m;
            unit++;
            return Math.Floor(shown * 100) / 100 + UNITS[unit];
        }
    }

    public static class RandomHelper
    {
        private static int m_Seed;

        public static int seed
        {
            get { return m_Seed; }
            set
            {
                m_Seed = value;
                // The getter returns only the last seed set, not the generator's current state.
                UnityEngine.Random.InitState(value);
            }
        }
    }

    /// <summary>
    /// Replaces registered keys in a text with what their getters return.
    /// </summary>
    public class RegexHelper
    {
        private Dictionary<string, Func<string>> m_Processors = new Dictionary<string, Func<string>>();

        public void RegisterKeyProcess(string key, Func<string> getter)
        {
            m_Processors[key] = getter;
        }

        public string ProcessString(string raw)
        {
            if (string.IsNullOrEmpty(raw))
            {
                return raw;
            }
            foreach (var pair in m_Processors)
            {
                // This is plain text replacement, not a regular expression. Every getter runs on
                // each call, whether or not its key appears in the text.
                raw = raw.Replace(pair.Key, pair.Value());
            }
            return raw;
        }
    }
}
