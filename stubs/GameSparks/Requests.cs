// Stand-in for the GameSparks SDK's LogEventRequest / LogEventResponse, answered by StandInServer.
using System;
using System.Collections.Generic;
using GameSparks.Api.Responses;
using GameSparks.Core;
using UnityEngine;

namespace GameSparks.Api.Requests
{
    public class LogEventRequest
    {
        private string eventKey;
        private readonly Dictionary<string, object> attributes = new Dictionary<string, object>();

        public LogEventRequest SetEventKey(string eventKey)
        {
            this.eventKey = eventKey;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, string value)
        {
            attributes[key] = value;
            return this;
        }

        public LogEventRequest SetEventAttribute(string key, long value)
        {
            attributes[key] = value;
            return this;
        }

        /// <summary>
        /// The answer comes at once. As with an answer from the network in Unity, an exception thrown
        /// by the callback is logged (Engine.Errors) and does not reach the sender.
        /// </summary>
        public void Send(Action<LogEventResponse> callback)
        {
            var response = new LogEventResponse(StandInServer.Answer(eventKey, attributes));
            try
            {
                callback(response);
            }
            catch (Exception e)
            {
                Engine.LogException(e);
            }
        }
    }
}

namespace GameSparks.Api.Responses
{
    public class LogEventResponse
    {
        internal LogEventResponse(GSData scriptData)
        {
            ScriptData = scriptData;
        }

        /// <summary>
        /// Null when the request failed.
        /// </summary>
        public GSData ScriptData { get; }

        public bool HasErrors
        {
            get { return ScriptData == null; }
        }
    }
}
