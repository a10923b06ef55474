using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using Newtonsoft.Json.Serialization;
using System;
using System.Collections.Concurrent;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace Lantedor.Sdk.Rest.Client.Role.CodeGeneration
{
    /// <summary>
    /// An object a role exchanges as JSON. Only the properties marked with
    /// <see cref="RestParameterPropertyAttribute"/> are read and written, under their own names.
    /// </summary>
    public class RestParameter
    {
        /// <summary>A marked property and its mark.</summary>
        public class RestParameterPropertyInfo
        {
            public PropertyInfo PropertyInfo { get; set; }

            public RestParameterPropertyAttribute Attribute { get; set; }
        }

        /// <summary>The marked properties of each parameter type, filled when a type is first used.</summary>
        public static ConcurrentDictionary<Type, List<RestParameterPropertyInfo>> RestParameterInstancesProperties { get; } = new ConcurrentDictionary<Type, List<RestParameterPropertyInfo>>();

        // Lists and nested parameters are replaced by what the JSON holds, not added to the defaults.
        private static readonly JsonSerializer Serializer = JsonSerializer.Create(new JsonSerializerSettings
        {
            ContractResolver = new MarkedPropertiesResolver(),
            ObjectCreationHandling = ObjectCreationHandling.Replace,
        });

        /// <summary>Reads a parameter from its JSON text; properties the JSON omits keep their defaults.</summary>
        public static T BuildParam<T>(string json) where T : RestParameter
        {
            return BuildParam<T>(JObject.Parse(json));
        }

        /// <summary>Reads a parameter from its JSON object.</summary>
        public static T BuildParam<T>(JObject json) where T : RestParameter
        {
            return json.ToObject<T>(Serializer);
        }

        /// <summary>Writes the marked properties as a JSON object.</summary>
        public JObject ToJson()
        {
            return JObject.FromObject(this, Serializer);
        }

        /// <summary>The JSON text of the parameter, as <see cref="BuildParam{T}(string)"/> reads it back.</summary>
        public override string ToString()
        {
            return ToJson().ToString(Formatting.None);
        }

        private static List<RestParameterPropertyInfo> GetMarkedProperties(Type type)
        {
            return RestParameterInstancesProperties.GetOrAdd(type, t => t.GetProperties(BindingFlags.Public | BindingFlags.Instance)
                .Select(p => new RestParameterPropertyInfo { PropertyInfo = p, Attribute = p.GetCustomAttribute<RestParameterPropertyAttribute>(true) })
                .Where(p => p.Attribute != null && p.Attribute.IsParameter)
                .ToList());
        }

        /// <summary>Keeps, for parameter types, only the marked properties.</summary>
        private class MarkedPropertiesResolver : DefaultContractResolver
        {
            protected override IList<JsonProperty> CreateProperties(Type type, MemberSerialization memberSerialization)
            {
                var properties = base.CreateProperties(type, memberSerialization);
                if (!typeof(RestParameter).IsAssignableFrom(type))
                {
                    return properties;
                }
                var marked = GetMarkedProperties(type).Select(p => p.PropertyInfo.Name).ToList();
                return properties.Where(p => marked.Contains(p.UnderlyingName)).ToList();
            }
        }
    }
}
