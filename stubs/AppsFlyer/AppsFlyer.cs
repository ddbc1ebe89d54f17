// Stand-in for the AppsFlyer Unity SDK (legacy v4 trackRichEvent): prints each event, sends nothing.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class AppsFlyer : MonoBehaviour
{
    public static void trackRichEvent(string eventName, Dictionary<string, string> eventValues)
    {
        Debug.Log("[AppsFlyer] " + eventName + " {" + string.Join(", ", eventValues.Select(p => p.Key + "=" + p.Value)) + "}");
    }
}
