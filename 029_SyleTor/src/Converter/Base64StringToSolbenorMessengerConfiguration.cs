/*
 * Decodes a Base64 string, reads the bytes as Windows-1252 text and deserializes that JSON into an
 * OnvioMessengerConfiguration; invalid Base64 or JSON throws to the caller.
 */
using OnvioMessengerCommons.Models;
using SyleTor.Model.Converters;
using Newtonsoft.Json;
using System;
using System.Text;

namespace SyleTor.Converter
{
    public class Base64StringToSolbenorMessengerConfiguration
    {
        public static OnvioMessengerConfiguration Convert(string config)
        {
            byte[] data = System.Convert.FromBase64String(config);
            string decodedString = Encoding.GetEncoding(1252).GetString(data);
            return JsonConvert.DeserializeObject<OnvioMessengerConfiguration>(decodedString);
        }
    }
}
