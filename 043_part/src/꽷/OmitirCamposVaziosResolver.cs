using Newtonsoft.Json.Serialization;
using System.Reflection;
using Newtonsoft.Json;

namespace 꽷
{
    // Filtro para omitir campos vazios do JSON serializado
    public class OmitirCamposVaziosResolver : DefaultContractResolver
    {
        protected override JsonProperty CreateProperty(MemberInfo member,
            MemberSerialization memberSerialization)
        {
            // Only string properties get a ShouldSerialize rule, so null objects are dropped by
            // NullValueHandling and not by this resolver.
            var property = base.CreateProperty(member, memberSerialization);

            // Omitir campos string vazios
            if (property.PropertyType == typeof(string))
            {
                // Both null and "" are left out, so an empty string can never be sent to the
                // gateway as a value.
                property.ShouldSerialize = instance =>
                    // Só serializa se não for nulo nem vazio
                    !string.IsNullOrEmpty((string)property.ValueProvider
                        .GetValue(instance));
            }

            return property;
        }
    }
}
