/*
 * Newtonsoft.Json converter that only writes floats, using the format from gv.꼩꽤() with the
 * invariant culture; reading through it throws NotSupportedException.
 */
using 꾈;
using a;
using Newtonsoft.Json;
using System;

namespace 꾈
{
    public class FloatJsonConverter : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            // Only the exact float type matches, so float? members are not handled by this
            // converter.
            return objectType == typeof(float);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        public override void WriteJson(JsonWriter p_oWriter, object p_oValue, JsonSerializer serializer)
        {
            // WriteRawValue emits the text unquoted and unchecked, so the format must yield a
            // valid JSON number; the invariant culture keeps "." as the decimal separator.
            p_oWriter.WriteRawValue(((float)p_oValue).ToString(gv.꼩꽤(), System.Globalization.CultureInfo.InvariantCulture));
        }
    }
}
