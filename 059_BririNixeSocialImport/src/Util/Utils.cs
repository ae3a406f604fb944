/*
 * Helpers for text decoding and for splitting phone numbers. Base64Decode logs failures and
 * returns an empty string. GetPhone and GetDDD split a number into its prefix and the rest, using
 * a leading zero and the length.
 */
using System;
using System.Text;

namespace BririNix.eSocial.Import.Util
{
    internal static class Utils
    {
        internal static string Base64Decode(string base64EncodedData)
        {
            try
            {
                // Invalid or null input throws here and is caught below, so callers get an empty
                // string and an Alert entry in LogService.
                var base64EncodedBytes = Convert.FromBase64String(base64EncodedData);
                return Encoding.UTF8.GetString(base64EncodedBytes);
            }
            catch (Exception ex)
            {
                LogService.WriteLogWithException(ex, LogType.Alert, "Erro decoder base64");
                return string.Empty;
            }
        }

        internal static string GetPhone(string phone)
        {
            // Null input throws on Trim. Only a blank check trims; other values keep their spaces,
            // which count toward the lengths below.
            if (string.IsNullOrEmpty(phone.Trim()))
                return string.Empty;

            // With a leading zero, "011987654321" gives "987654321"; without one, "11987654321"
            // gives "987654321". Numbers shorter than 10 characters come back unchanged.
            if (phone.StartsWith("0"))
            {
                if (phone.Length >= 11)
                    return phone.Substring(3);
                
                if (phone.Length == 10)
                    return phone.Substring(2);
            }
            else
            {
                if (phone.Length >= 10)
                    return phone.Substring(2);
            }

            return phone;
        }

        /// <summary>
        /// Mirrors GetPhone: "011987654321" and "11987654321" both give "11", and too-short input
        /// gives an empty string.
        /// </summary>
        internal static string GetDDD(string phone)
        {
            if (phone.StartsWith("0"))
            {
                if (phone.Length >= 11)
                    return phone.Substring(1, 2);

                if (phone.Length == 10)
                    return phone.Substring(0, 2);
            }
            else
            {
                if (phone.Length >= 10)
                    return phone.Substring(0, 2);
            }

            return string.Empty;
        }
    }
}
