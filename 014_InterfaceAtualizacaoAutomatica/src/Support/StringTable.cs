/*
 * Keeps short texts in one byte table that the static constructor transforms in place, then hands
 * each text out on demand. Each accessor returns its cached slot, or decodes a fixed UTF-8 slice
 * and caches it.
 */
using System.Runtime.InteropServices;
using System.Text;

namespace Support
{
    [StructLayout(LayoutKind.Auto, CharSet = CharSet.Auto)]
    class StringTable
    {
        internal static byte[] EncodedBytes;
        /// <summary>
        /// One slot per accessor, indexes 0 to 6; null means not yet decoded.
        /// </summary>
        internal static string[] CachedStrings;

        static string Decodificar(int indice, int inicio, int tamanho)
        {
            string texto = Encoding.UTF8.GetString(EncodedBytes, inicio, tamanho);
            CachedStrings[indice] = texto;
            return texto;
        }

        public static string ArgumentosIniciais() { return CachedStrings[0] ?? Decodificar(0, 0, 0); }

        public static string CaractereQueExigeAspas() { return CachedStrings[1] ?? Decodificar(1, 0, 1); }

        public static string Aspas() { return CachedStrings[2] ?? Decodificar(2, 1, 1); }

        public static string PrefixoParametro() { return CachedStrings[3] ?? Decodificar(3, 2, 1); }

        /// <summary>
        /// Slices 1 to 5 sit one after another (offsets 0, 1, 2, 3-4, 5); this one is two bytes
        /// long.
        /// </summary>
        public static string SeparadorParametro() { return CachedStrings[4] ?? Decodificar(4, 3, 2); }

        public static string SufixoParametro() { return CachedStrings[5] ?? Decodificar(5, 5, 1); }

        /// <summary>
        /// Starts at offset 6 and takes 27 bytes, ending at the table's last byte (6 + 27 = 33).
        /// </summary>
        public static string NomeExecutavelAtualizador() { return CachedStrings[6] ?? Decodificar(6, 6, 27); }

        static StringTable()
        {
            CachedStrings = new string[7];
            EncodedBytes = new byte[]{138, 137, 232, 148, 137, 136, 240, 236, 214, 214, 193, 205, 207, 221, 197, 198, 219, 212, 249, 204, 202, 208, 209, 220, 198, 218, 211, 208, 152, 210, 204, 208, 170};
            // Each byte is XORed with its own index and 170; applying this twice would undo it, so
            // it runs once.
            for(int i=0; i<EncodedBytes.Length; i++)
                EncodedBytes[i] = (byte)(EncodedBytes[i] ^ i ^ 170);
        }
    }
}
