/*
 * Json.NET contract resolver that leaves out of serialization every property whose
 * DtoUpdateableAttribute has Updateable set to false. It takes the default property list and keeps
 * only those that pass the per-property check.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TalsaTix.SalesForce.Api.Client.Core.Attributes;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace TalsaTix.SalesForce.Api.Client.Core.Utils {
    internal class DtoUpdateableContractResolver : DefaultContractResolver {
        protected override IList<JsonProperty> CreateProperties( System.Type type, MemberSerialization memberSerialization )
        {
            // Fetched once per type so every JSON property can be matched against the same
            // reflected members.
            var propInfos = type.GetRuntimeProperties();

            return base.CreateProperties( type, memberSerialization )
                       .Where( p => IsPropertyUpdateable( propInfos, p ) )
                       .ToList();
        }

        private static bool IsPropertyUpdateable( IEnumerable<PropertyInfo> propInfos, JsonProperty property )
        {
            var updateable = true;
            // Matches by serialized or member name, so renamed properties still resolve; no match
            // keeps the property.
            var pi = propInfos.FirstOrDefault( c => c.Name == property.PropertyName || c.Name == property.UnderlyingName );
            if ( pi != null ) {
                var a = pi.GetCustomAttribute( typeof( DtoUpdateableAttribute ), false );
                // A missing attribute counts as updateable.
                updateable = a == null || ( (DtoUpdateableAttribute) a ).Updateable;
            }

            return updateable;
        }
    }
}
