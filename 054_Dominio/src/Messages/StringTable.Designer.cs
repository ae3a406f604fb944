namespace Messages
{
    using System.Resources;
    using System.Runtime.InteropServices;
    using System.Text;

    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    internal class StringTable
    {
        internal static byte[] encodedBytes;
        internal static string[] cachedStrings;

        static StringTable()
        {
            cachedStrings = new string[9];
            encodedBytes = new byte[]
            {132, 207, 196, 197, 235, 221, 222, 194, 130, 194, 207, 129, 212, 194, 215, 202, 214, 205, 221, 203, 158, 222, 207, 206, 215, 222, 
                210, 221, 207, 249, 209, 219, 226, 254, 229, 169, 237, 224, 225, 236, 236, 231, 239, 161, 224, 232, 246, 235, 255, 248, 241, 
                253, 241, 177, 188, 216, 252, 240, 245, 227, 228, 246, 250, 241, 133, 203, 135, 201, 158, 157, 131, 138, 144, 130, 141, 128, 
                200, 162, 137, 132, 147, 151, 216, 156, 144, 137, 149, 156, 150, 156, 208, 146, 153, 154, 212, 134, 191, 168, 173, 186, 189, 160, 
                237, 130, 178, 166, 178, 160, 5, 96, 7, 102, 181, 251, 187, 184, 176, 188, 185, 177, 179, 183, 177, 241, 166, 178, 184, 186, 10, 
                94, 91, 92, 237, 142, 94, 68, 77, 108, 80, 68, 84, 70, 231, 130, 249, 152, 87, 25, 93, 94, 82, 94, 87, 95, 81, 85, 87, 23, 68, 80, 
                102, 100, 40, 124, 125, 122, 207, 172, 112, 106, 111, 47, 64, 102, 104, 109, 123, 59, 124, 124, 62, 126, 105, 105, 119, 125, 100, 
                120, 117, 118, 215, 178, 169, 200, 7, 71, 78, 58, 31, 24, 161, 194, 18, 8, 9, 71, 1, 74, 21, 14, 88, 10, 27, 17, 20, 28, 82, 26, 
                30, 7, 181, 214, 24, 28, 46, 36, 59, 103, 26, 42, 33, 61, 45, 99, 44, 40, 43, 46, 48, 32, 122, 62, 43, 62, 49, 43, 61, 57, 61, 125, 
                31, 50, 57, 37, 38, 48, 223, 139, 221, 196, 142, 202, 222, 223, 205, 131, 201, 207, 195, 212, 212, 192, 200, 218, 220, 214, 144, 159, 
                236, 210, 192, 147, 214, 208, 192, 216, 198, 153, 170, 255, 237, 231, 250, 234, 172, 227, 237, 245, 225, 236, 227, 233, 240, 224, 
                186, 246, 249, 240, 237, 191, 232, 252, 224, 247, 245, 191
            };
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                encodedBytes[i] = (byte)(encodedBytes[i] ^ i ^ 170);
            }
        }

        private static string DecodeAndCache(int index, int start, int length)
        {
            string str = Encoding.UTF8.GetString(encodedBytes, start, length);
            cachedStrings[index] = str;
            return str;
        }

        public static string AssemblyFileExtension()
        {
            string str = cachedStrings[0];
            if (str != null)
            {
                return str;
            }
            return DecodeAndCache(0, 0, 4);
        }

        public static string ResolveAssemblyErrorMessage()
        {
            string str = cachedStrings[1];
            if (str != null)
            {
                return str;
            }
            return DecodeAndCache(1, 4, 0x19);
        }

        public static string UsageMessage()
        {
            string str = cachedStrings[2];
            if (str != null)
            {
                return str;
            }
            return DecodeAndCache(2, 0x1d, 0x30);
        }

        public static string MailSentMessage()
        {
            string str = cachedStrings[3];
            if (str != null)
            {
                return str;
            }
            return DecodeAndCache(3, 0x4d, 0x1a);
        }

        public static string OperationCanceledLogMessage()
        {
            string str = cachedStrings[4];
            if (str != null)
            {
                return str;
            }
            return DecodeAndCache(4, 0x67, 0x22);
        }

        public static string OperationCanceledConsoleMessage()
        {
            string str = cachedStrings[5];
            if (str != null)
            {
                return str;
            }
            return DecodeAndCache(5, 0x89, 0x23);
        }

        public static string AuthenticationFailedMessage()
        {
            string str = cachedStrings[6];
            if (str != null)
            {
                return str;
            }
            return DecodeAndCache(6, 0xac, 0x38);
        }

        public static string TimeoutMessage()
        {
            string str = cachedStrings[7];
            if (str != null)
            {
                return str;
            }
            return DecodeAndCache(7, 0xe4, 0x16);
        }

        public static string UnexpectedErrorMessage()
        {
            string str = cachedStrings[8];
            if (str != null)
            {
                return str;
            }
            return DecodeAndCache(8, 250, 0x42);
        }
    }
}
