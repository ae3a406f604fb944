/*
 * Reads a key that may hold one object or an array into List<T>. Json.NET's XML conversion emits a
 * lone repeated element as an object and several as an array.
 */
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections.Generic;

namespace BririNix.eSocial.Import.Xml.Entities
{
    public class EsocialConverter<T> : JsonConverter
    {
        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(List<T>);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            var array = JToken.Load(reader);
            // An array such as [{..},{..}] yields two items. A lone {..} is converted to one T and
            // wrapped, giving a list of count 1.
            if (array.Type == JTokenType.Array)
                return array.ToObject<List<T>>();
            else
                return new List<T> { array.ToObject<T>() };

        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// Returning false makes Json.NET write the list itself, so it never calls WriteJson.
        /// </summary>
        public override bool CanWrite
        {
            get { return false; }
        }
    }

}
