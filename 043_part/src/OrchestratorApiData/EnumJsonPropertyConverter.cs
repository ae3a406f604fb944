using System;
using System.Reflection;
using Newtonsoft.Json;

namespace OrchestratorApiData
{
    /// <summary>
    /// Writes an enum value as the name its member carries in [JsonProperty] (the payroll enums of
    /// 058: "PENDING", "ASC", "NULLS_FIRST"...) and reads it back by that name (or by the member
    /// name); a member without the attribute is written by its own name.
    /// </summary>
    public abstract class EnumJsonPropertyConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            Type tipo = Nullable.GetUnderlyingType(objectType) ?? objectType;
            return tipo.IsEnum;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }
            writer.WriteValue(NomeDe(value.GetType().GetField(value.ToString())) ?? value.ToString());
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            Type tipo = Nullable.GetUnderlyingType(objectType) ?? objectType;
            if (reader.TokenType == JsonToken.Null)
            {
                return Nullable.GetUnderlyingType(objectType) != null ? null : Activator.CreateInstance(tipo);
            }
            if (reader.TokenType == JsonToken.Integer)
            {
                return Enum.ToObject(tipo, Convert.ToInt64(reader.Value));
            }
            string texto = Convert.ToString(reader.Value);
            foreach (FieldInfo campo in tipo.GetFields(BindingFlags.Public | BindingFlags.Static))
            {
                if (string.Equals(NomeDe(campo), texto, StringComparison.OrdinalIgnoreCase) ||
                    string.Equals(campo.Name, texto, StringComparison.OrdinalIgnoreCase))
                {
                    return campo.GetValue(null);
                }
            }
            throw new JsonSerializationException("Valor '" + texto + "' não pertence a " + tipo.Name + ".");
        }

        private static string NomeDe(FieldInfo campo)
        {
            if (campo == null)
            {
                return null;
            }
            JsonPropertyAttribute atributo = (JsonPropertyAttribute)Attribute.GetCustomAttribute(campo, typeof(JsonPropertyAttribute));
            return atributo != null ? atributo.PropertyName : null;
        }
    }
}
