/*
 * Converts OperationTypeEnum to and from JSON strings, with one a.gv text for each of Insert,
 * Update and Delete. Reading takes only string tokens, upper-cases them with the invariant
 * culture, and compares them against those three texts. Writing writes the matching text, or JSON
 * null for a null value.
 */
using atendimento.Transmissao.Threads.Folha.Rubricas.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace 꽒
{
    /// <summary>
    /// Converte os códigos de operação do RENRATOR para o tipo de operação.
    /// </summary>
    public class ConversorTipoOperacao : StringEnumConverter
    {
        /// <summary>
        /// Converte o código de operação do RENRATOR para o tipo de operação.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.String)
            {
                string valor = reader.Value.ToString();
                // Upper-casing first means inputs that differ only in letter case give the same
                // comparison, for example "ab" and "Ab" both become "AB".
                string valorNormalizado = valor.ToUpperInvariant();
                if (valorNormalizado == a.gv.꽤꽑())
                {
                    return OperationTypeEnum.Insert;
                }
                if (valorNormalizado == a.gv.꼻꽯())
                {
                    return OperationTypeEnum.Update;
                }
                if (valorNormalizado == a.gv.꽫꼬())
                {
                    return OperationTypeEnum.Delete;
                }
                // Unmatched strings throw, with the caller's original text appended to the
                // message.
                throw new JsonSerializationException(a.gv.꽤꽂() + valor);
            }
            // Tokens that are not strings, including JSON null and numbers, always fail.
            throw new JsonSerializationException(a.gv.꽤꾄());
        }

        /// <summary>
        /// Converte o tipo de operação para o código de operação do RENRATOR.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            OperationTypeEnum operationTypeEnum = (OperationTypeEnum)value;
            switch (operationTypeEnum)
            {
                case OperationTypeEnum.Insert:
                    writer.WriteValue(a.gv.꽤꽑());
                    break;
                case OperationTypeEnum.Update:
                    writer.WriteValue(a.gv.꼻꽯());
                    break;
                case OperationTypeEnum.Delete:
                    writer.WriteValue(a.gv.꽫꼬());
                    break;
                // Any other enum value, such as an undefined integer cast to OperationTypeEnum,
                // throws with that value placed in the formatted message.
                default:
                    throw new JsonSerializationException(string.Format(a.gv.꽤꼬(), operationTypeEnum));
            }
        }
    }
}
