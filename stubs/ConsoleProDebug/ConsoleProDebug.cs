// Stand-in for Editor Console Pro's ConsoleProDebug helper: logs with the filter name in front.
using UnityEngine;

public static class ConsoleProDebug
{
    public static void LogToFilter(string inLog, string inFilterName)
    {
        Debug.Log("[" + inFilterName + "] " + inLog);
    }
}
