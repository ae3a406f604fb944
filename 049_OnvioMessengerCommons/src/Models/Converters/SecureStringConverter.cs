/*
 * Lets Json.NET read and write SecureString properties as plain JSON strings. Reading builds a
 * read-only SecureString, and writing unwraps the value through an unmanaged BSTR.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace OnvioMessengerCommons.Models.Converters
{
    public class SecureStringConverter : JsonConverter
    {
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            IntPtr bstr = Marshal.SecureStringToBSTR((SecureString)value);
            writer.WriteValue(Marshal.PtrToStringBSTR(bstr));
            // Zeroes and frees the unmanaged copy once the string has been written.
            Marshal.ZeroFreeBSTR(bstr);
        }

        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string value = (string)reader.Value;
            SecureString secureString = new SecureString();

            // A JSON null leaves value null, which gives an empty SecureString rather than null.
            if (value != null)
            {
                foreach (char c in value)
                {
                    secureString.AppendChar(c);
                }
            }

            secureString.MakeReadOnly();

            return secureString;
        }

        public override bool CanConvert(Type objectType)
        {
            return typeof(SecureString) == objectType;
        }
    }
}
