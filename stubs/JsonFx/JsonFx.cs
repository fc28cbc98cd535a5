// Stand-in for JsonFx.Json 1.x (JsonReader, JsonWriter, JsonIgnore), handing on to Newtonsoft.Json: unknown members are ignored, output is plain JSON.
using System;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace JsonFx.Json
{
    [AttributeUsage(AttributeTargets.Property | AttributeTargets.Field)]
    public sealed class JsonIgnoreAttribute : Attribute
    {
    }

    public class JsonReader
    {
        public static T Deserialize<T>(string value)
        {
            return (T)Deserialize(value, typeof(T));
        }

        public static object Deserialize(string value, Type type)
        {
            return JsonConvert.DeserializeObject(value, type, JsonWriter.Settings);
        }
    }

    public class JsonWriter
    {
        // Public fields and public get/set properties, minus [JsonFx.Json.JsonIgnore]; date-like strings stay strings.
        internal static readonly JsonSerializerSettings Settings = new JsonSerializerSettings
        {
            ContractResolver = new Resolver(),
            DateParseHandling = DateParseHandling.None,
            MissingMemberHandling = MissingMemberHandling.Ignore
        };

        public static string Serialize(object data)
        {
            return JsonConvert.SerializeObject(data, Settings);
        }

        private class Resolver : DefaultContractResolver
        {
            protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization)
            {
                JsonProperty property = base.CreateProperty(member, memberSerialization);
                if (member.GetCustomAttribute<JsonIgnoreAttribute>() != null)
                    property.Ignored = true;
                return property;
            }
        }
    }
}
