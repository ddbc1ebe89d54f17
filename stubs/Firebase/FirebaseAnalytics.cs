// Stand-in for the Firebase Unity SDK's analytics (Firebase.Analytics): prints each event, sends nothing.
using System;
using UnityEngine;

namespace Firebase.Analytics
{
    public class Parameter
    {
        private readonly string name;
        private readonly string value;

        public Parameter(string parameterName, string parameterValue)
        {
            name = parameterName;
            value = parameterValue;
        }

        public override string ToString()
        {
            return name + "=" + value;
        }
    }

    public static class FirebaseAnalytics
    {
        public static void LogEvent(string name)
        {
            Debug.Log("[Firebase] " + name);
        }

        public static void LogEvent(string name, string parameterName, string parameterValue)
        {
            LogEvent(name, new Parameter(parameterName, parameterValue));
        }

        public static void LogEvent(string name, params Parameter[] parameters)
        {
            Debug.Log("[Firebase] " + name + " {" + string.Join<Parameter>(", ", parameters) + "}");
        }
    }
}
