/*
 * A Json.NET converter that turns epoch seconds in UTC, given as numbers or numeric strings, into
 * DateTime. Date tokens and date strings are also accepted. Null, empty or unrecognized input
 * yields null. On write, the value is converted to UTC and emitted as seconds since the epoch.
 */
using Newtonsoft.Json;
using System;
using System.Globalization;

namespace 꾈
{
    /// <summary>Converte epoch em segundos (UTC) para DateTime e vice-versa.</summary>
    public class EpochSegundosJsonConverter
        : JsonConverter
    {
        /// <summary>
        /// Reference instant for all conversions in both directions.
        /// </summary>
        private static readonly DateTime EpochUtc = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);

        public override bool CanConvert(Type t)
        {
            return t == typeof(DateTime) || t == typeof(DateTime?);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.Null)
                return null;

            if (reader.TokenType == JsonToken.Integer || reader.TokenType == JsonToken.Float)
            {
                // Fractional seconds are kept; for example, 1.5 gives 1970-01-01 00:00:01.5 UTC.
                double segundos = Convert.ToDouble(reader.Value, CultureInfo.InvariantCulture);
                return EpochUtc.AddSeconds(segundos);
            }

            // Returned as is when the reader has already parsed the token as a date.
            if (reader.TokenType == JsonToken.Date)
                return reader.Value;

            if (reader.TokenType == JsonToken.String)
            {
                string texto = reader.Value.ToString();
                if (string.IsNullOrEmpty(texto))
                    return null;

                double segundos;
                // Numeric text is tried first as seconds; for example, "60" gives 1970-01-01
                // 00:01:00 UTC.
                if (double.TryParse(texto, NumberStyles.Any, CultureInfo.InvariantCulture, out segundos))
                    return EpochUtc.AddSeconds(segundos);

                DateTime data;
                // Any other text is parsed as a date and adjusted to UTC.
                if (DateTime.TryParse(texto, CultureInfo.InvariantCulture, DateTimeStyles.AdjustToUniversal, out data))
                    return data;
            }

            // Booleans, objects and unparseable strings fall through to null.
            return null;
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            // Local or unspecified values are first converted with ToUniversalTime, then written
            // as a double.
            double segundos = (((DateTime)value).ToUniversalTime() - EpochUtc).TotalSeconds;
            writer.WriteValue(segundos);
        }
    }
}
