// Stand-in for the Facebook SDK for Unity (Facebook.Unity.FB app events): prints each event, sends nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Facebook.Unity
{
    public sealed class FB
    {
        public static void LogAppEvent(string logEvent, float? valueToSum = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[Facebook] " + logEvent + (valueToSum.HasValue ? " " + valueToSum : "") + Format(parameters));
        }

        public static void LogPurchase(float logPurchase, string currency = null, Dictionary<string, object> parameters = null)
        {
            Debug.Log("[Facebook] purchase " + logPurchase + " " + currency + Format(parameters));
        }

        private static string Format(Dictionary<string, object> parameters)
        {
            return parameters == null ? "" : " {" + string.Join(", ", parameters.Select(p => p.Key + "=" + p.Value)) + "}";
        }
    }
}
