// Stand-in for Unity's UnityEngine.JsonUtility: public fields and [SerializeField] fields to JSON, through Newtonsoft.Json.
using System;
using System.Collections.Generic;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine
{
    /// <summary>
    /// Serializes through Newtonsoft.Json with a resolver that keeps only the fields Unity would
    /// serialize, base class fields first, and skips a reference that loops back; otherwise
    /// Newtonsoft's own rules apply, so a dictionary field is written here though Unity's
    /// serializer skips it.
    /// </summary>
    public static class JsonUtility
    {
        // Fields only, as Unity's serializer: public or [SerializeField], not readonly, not [NonSerialized].
        private class FieldsResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                List<JsonProperty> result = new List<JsonProperty>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    List<JsonProperty> own = new List<JsonProperty>();
                    foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
                    {
                        bool serialized = f.IsPublic || f.IsDefined(typeof(SerializeField), true);
                        if (!serialized || f.IsInitOnly || f.IsDefined(typeof(NonSerializedAttribute), false) || f.Name.Contains("<"))
                        {
                            continue;
                        }
                        JsonProperty p = CreateProperty(f, memberSerialization);
                        p.Readable = true;
                        p.Writable = true;
                        own.Add(p);
                    }
                    result.InsertRange(0, own);
                }
                return result;
            }
        }

        private static readonly JsonSerializerSettings settings = new JsonSerializerSettings
        {
            ContractResolver = new FieldsResolver(),
            ReferenceLoopHandling = ReferenceLoopHandling.Ignore,
        };

        public static string ToJson(object obj)
        {
            return ToJson(obj, false);
        }

        public static string ToJson(object obj, bool prettyPrint)
        {
            if (obj == null)
            {
                return "";
            }
            return JsonConvert.SerializeObject(obj, prettyPrint ? Formatting.Indented : Formatting.None, settings);
        }

        public static T FromJson<T>(string json)
        {
            object result = FromJson(json, typeof(T));
            return result == null ? default(T) : (T)result;
        }

        public static object FromJson(string json, Type type)
        {
            if (string.IsNullOrEmpty(json))
            {
                return null;
            }
            return JsonConvert.DeserializeObject(json, type, settings);
        }

        public static void FromJsonOverwrite(string json, object objectToOverwrite)
        {
            if (!string.IsNullOrEmpty(json))
            {
                JsonConvert.PopulateObject(json, objectToOverwrite, settings);
            }
        }
    }
}
