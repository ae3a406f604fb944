/*
 * Json.NET converter that writes a SecureString as a plain JSON string and reads a string token
 * back into a read-only SecureString.
 */
using Newtonsoft.Json;
using System;
using System.Runtime.InteropServices;
using System.Security;

namespace SyleTor.Model.Converters
{
    public class SecureStringConverter : JsonConverter
    {
        /// <summary>
        /// The plain copy passes through a BSTR, which the finally block zeroes and frees even when
        /// writing fails.
        /// </summary>
        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            IntPtr valuePtr = IntPtr.Zero;
            try
            {
                valuePtr = Marshal.SecureStringToBSTR((SecureString)value);
                writer.WriteValue(Marshal.PtrToStringBSTR(valuePtr));
            }
            finally
            {
                Marshal.ZeroFreeBSTR(valuePtr);
            }
        }

        /// <summary>
        /// A null token gives an empty SecureString rather than null; characters are appended one
        /// at a time, and MakeReadOnly then blocks any later change.
        /// </summary>
        public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer)
        {
            string convertedString = (string)reader.Value;
            SecureString resultSecureString = new SecureString();

            if (convertedString != null)
            {
                foreach (char value in convertedString)
                {
                    resultSecureString.AppendChar(value);
                }
            }

            resultSecureString.MakeReadOnly();
            return resultSecureString;
        }

        public override bool CanConvert(Type objectType)
        {
            return objectType == typeof(SecureString);
        }
    }
}
