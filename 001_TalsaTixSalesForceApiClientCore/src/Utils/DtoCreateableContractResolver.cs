/*
 * Newtonsoft.Json contract resolver that leaves out of the JSON any property carrying
 * DtoCreateableAttribute with Createable false; properties without the attribute, or with
 * Createable true, are written as usual.
 */
using System.Collections.Generic;
using System.Linq;
using TalsaTix.SalesForce.Api.Client.Core.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using System.Reflection;

namespace TalsaTix.SalesForce.Api.Client.Core.Utils
{
    internal class DtoCreateableContractResolver : DefaultContractResolver
    {
        protected override IList<JsonProperty> CreateProperties(System.Type type, MemberSerialization memberSerialization)
        {
            var propInfos = type.GetRuntimeProperties();
            var allProps = base.CreateProperties(type, memberSerialization);
            return allProps.Where(p => IsPropertyCreatable(propInfos, p)).ToList();
        }

        private static bool IsPropertyCreatable(IEnumerable<PropertyInfo> propInfos, JsonProperty property)
        {
            var isCreatable = true;
            // Matches on JSON name or CLR name, so a property renamed with JsonProperty is still
            // found; if no runtime property matches, the JSON property is kept.
            var prop = propInfos.FirstOrDefault(c => c.Name == property.PropertyName || c.Name == property.UnderlyingName);
            if (prop != null)
            {
                // Passing false means an attribute on an overridden base property is not seen.
                var attribute = prop.GetCustomAttribute(typeof(DtoCreateableAttribute), false);
                isCreatable = attribute == null || ((DtoCreateableAttribute)attribute).Createable;
            }
            return isCreatable;
        }
    }
}
