// Stand-in for JsonFx (JsonFx.Json JsonReader / JsonWriter), handing on to Newtonsoft.Json.
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return JsonConvert.DeserializeObject<T>(value, JsonWriter.Settings);
        }
    }

    public class JsonWriter
    {
        /// <summary>
        /// Public fields and settable properties; enums by name; strings stay strings.
        /// </summary>
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new DataMembers(),
            Converters = { new StringEnumConverter() },
            DateParseHandling = DateParseHandling.None
        };

        public static string Serialize(object value)
        {
            return JsonConvert.SerializeObject(value, Settings);
        }

        /// <summary>
        /// Leaves out read-only (computed) properties, so only the data is written.
        /// </summary>
        private sealed class DataMembers : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                if (member is PropertyInfo info && !info.CanWrite)
                {
                    property.Ignored = true;
                }
                return property;
            }
        }
    }
}
