/*
 * Holds six strings as one masked byte array and hands each out on request. The static constructor
 * unmasks the array in place. Each accessor then returns its cached slot, or decodes its own byte
 * range as UTF-8 and caches it, so each string is decoded at most once.
 */
using System.Text;

namespace App.Constants
{
    internal class Literals
    {
        internal static byte[] encodedBytes;
        internal static string[] cachedStrings;

        /// <summary>
        /// Reads length bytes starting at offset and stores the string in slot index. The
        /// accessors' ranges run back to back (0-35, 35-40, 40-46, 46-78, 78-80, 80-81), so
        /// changing one length means shifting every later offset.
        /// </summary>
        private static string Decode(int index, int offset, int length)
        {
            string value = Encoding.UTF8.GetString(encodedBytes, offset, length);
            cachedStrings[index] = value;
            return value;
        }

        public static string ProtectionProvider()
        {
            return cachedStrings[0] ?? Decode(0, 0, 35);
        }

        public static string ConversionKey()
        {
            return cachedStrings[1] ?? Decode(1, 35, 5);
        }

        public static string DataFolder()
        {
            return cachedStrings[2] ?? Decode(2, 40, 6);
        }

        public static string ConfigFileName()
        {
            return cachedStrings[3] ?? Decode(3, 46, 32);
        }

        public static string HexFormat()
        {
            return cachedStrings[4] ?? Decode(4, 78, 2);
        }

        public static string Separator()
        {
            return cachedStrings[5] ?? Decode(5, 80, 1);
        }

        static Literals()
        {
            cachedStrings = new string[6];
            encodedBytes = new byte[] { 238, 202, 220, 200, 254, 221, 195, 217, 199, 192, 212, 200, 201, 201, 231, 202, 212, 221, 209, 222, 203, 205, 221, 201, 219, 220, 222, 225, 196, 216, 194, 220, 238, 238, 250, 205, 203, 205, 217, 202, 198, 236, 237, 242, 239, 244, 229, 226, 255, 245, 236, 252, 193, 252, 243, 240, 231, 253, 249, 242, 247, 244, 245, 250, 181, 136, 135, 135, 136, 134, 139, 195, 129, 140, 142, 135, 143, 128, 156, 215, 215 };
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                // Each byte is XORed with its own position and with 170; for example, byte 3
                // becomes b ^ 3 ^ 170. This runs once, before any accessor can read the array.
                encodedBytes[i] = (byte)(encodedBytes[i] ^ i ^ 170);
            }
        }
    }
}
