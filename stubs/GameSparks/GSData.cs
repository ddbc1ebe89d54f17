// Stand-in for the GameSparks SDK's data objects (GameSparks.Core.GSData, GSJson).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

namespace GameSparks.Core
{
    /// <summary>
    /// A JSON object: plain values, nested objects as IDictionary&lt;string, object&gt;, lists as
    /// IList&lt;object&gt;. A getter answers null when the key is missing or holds another kind.
    /// </summary>
    [JsonConverter(typeof(GSDataConverter))]
    public class GSData
    {
        public GSData(IDictionary<string, object> data)
        {
            BaseData = data;
        }

        public IDictionary<string, object> BaseData { get; }

        public string JSON
        {
            get { return JsonConvert.SerializeObject(BaseData); }
        }

        public int? GetInt(string name)
        {
            IConvertible number = GetNumber(name);
            return number == null ? (int?)null : Convert.ToInt32(number);
        }

        public long? GetLong(string name)
        {
            IConvertible number = GetNumber(name);
            return number == null ? (long?)null : Convert.ToInt64(number);
        }

        public bool? GetBoolean(string name)
        {
            return Get(name) as bool?;
        }

        public string GetString(string name)
        {
            return Get(name) as string;
        }

        public GSData GetGSData(string name)
        {
            return Get(name) is IDictionary<string, object> data ? new GSData(data) : null;
        }

        public List<GSData> GetGSDataList(string name)
        {
            return (Get(name) as IEnumerable<object>)?.Select(item => new GSData((IDictionary<string, object>)item)).ToList();
        }

        private object Get(string name)
        {
            return BaseData.TryGetValue(name, out object value) ? value : null;
        }

        private IConvertible GetNumber(string name)
        {
            object value = Get(name);
            return value is string || value is bool ? null : value as IConvertible;
        }
    }

    public static class GSJson
    {
        /// <summary>
        /// Parses JSON into plain objects: Dictionary&lt;string, object&gt;, List&lt;object&gt;,
        /// string, long, double, bool or null.
        /// </summary>
        public static object From(string json)
        {
            // Date-like strings stay strings.
            var reader = new JsonTextReader(new StringReader(json)) { DateParseHandling = DateParseHandling.None };
            return Plain(JToken.ReadFrom(reader));
        }

        internal static object Plain(JToken token)
        {
            switch (token)
            {
                case JObject obj:
                    return obj.Properties().ToDictionary(p => p.Name, p => Plain(p.Value));
                case JArray array:
                    return array.Select(Plain).ToList();
                default:
                    return ((JValue)token).Value;
            }
        }
    }

    /// <summary>
    /// Writes a GSData as its JSON object and reads it back, so saved data that holds one round-trips.
    /// </summary>
    internal sealed class GSDataConverter : JsonConverter<GSData>
    {
        public override void WriteJson(JsonWriter writer, GSData value, JsonSerializer serializer)
        {
            serializer.Serialize(writer, value.BaseData);
        }

        public override GSData ReadJson(JsonReader reader, Type objectType, GSData existingValue, bool hasExistingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
            {
                return null;
            }
            return new GSData((IDictionary<string, object>)GSJson.Plain(JToken.Load(reader)));
        }
    }
}
