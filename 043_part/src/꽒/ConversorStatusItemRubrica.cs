/*
 * Converts PayslipItemStatusEnum to and from JSON strings. Each of four members maps to one text
 * from a.gv, and reading and writing use the same four texts. Reading accepts only string tokens
 * and upper-cases them before comparing. Writing emits JSON null for a null value and rejects any
 * other member.
 */
using atendimento.Transmissao.Threads.Folha.Rubricas.Enum;

using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System;

namespace 꽒
{
    /// <summary>
    /// Converte o status do item de rubrica.
    /// </summary>
    public class ConversorStatusItemRubrica : StringEnumConverter
    {
        /// <summary>
        /// Converte o texto do status para o enumerador do item de rubrica.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.String)
            {
                string valor = reader.Value.ToString();
                // ToUpperInvariant makes the result independent of the machine's culture; for
                // example "abc" and "Abc" both become "ABC" before the checks.
                string valorNormalizado = valor.ToUpperInvariant();
                if (valorNormalizado == a.gv.꽏꾏())
                {
                    return PayslipItemStatusEnum.Pending;
                }
                if (valorNormalizado == a.gv.꽤꼛())
                {
                    return PayslipItemStatusEnum.Processed;
                }
                if (valorNormalizado == a.gv.꽤꼸())
                {
                    return PayslipItemStatusEnum.Error;
                }
                if (valorNormalizado == a.gv.꽤꾆())
                {
                    return PayslipItemStatusEnum.Cancelled;
                }
                // A string that matches none of the four texts fails, and the original input, not
                // the upper-cased one, is appended to the message.
                throw new JsonSerializationException(a.gv.꽤꽁() + valor);
            }
            // Any non-string token, such as a number or JSON null, is rejected.
            throw new JsonSerializationException(a.gv.꽤꽳());
        }

        /// <summary>
        /// Converte o enumerador do item de rubrica para o texto do status.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            PayslipItemStatusEnum operationTypeEnum = (PayslipItemStatusEnum)value;
            switch (operationTypeEnum)
            {
                case PayslipItemStatusEnum.Pending:
                    writer.WriteValue(a.gv.꽏꾏());
                    break;
                case PayslipItemStatusEnum.Processed:
                    writer.WriteValue(a.gv.꽤꼛());
                    break;
                case PayslipItemStatusEnum.Error:
                    writer.WriteValue(a.gv.꽤꼸());
                    break;
                case PayslipItemStatusEnum.Cancelled:
                    writer.WriteValue(a.gv.꽤꾆());
                    break;
                // A value outside the four named members, such as an integer cast to the enum,
                // throws with that value formatted into the message.
                default:
                    throw new JsonSerializationException(string.Format(a.gv.꽤꽛(), operationTypeEnum));
            }
        }
    }
}
