/*
 * Static text helpers. descriptografar reverses a byte-shift scheme keyed by ibytes, which must be
 * assigned before the call. The Base64 pair only converts between code page 1252 text and Base64
 * and uses no key.
 */
using System;
using System.Text;

namespace atendimento
{
    public static class Criptografia
    {
        /// <summary>
        /// Shared static key material, read by descriptografar through ajustaChave on every call.
        /// </summary>
        public static byte[] ibytes;

        /// <summary>
        /// Derives the working key: each byte is doubled and its 1-based position is added, and a
        /// sum above 255 has 255 subtracted once. Example: byte 10 at position 3 gives 23; byte 200
        /// at position 1 gives 401, then 146.
        /// </summary>
        private static string ajustaChave(byte[] aBytes)
        {
            System.Text.StringBuilder lsRetorno = new System.Text.StringBuilder();
            int li_valor;
            int li_multiplicador = 1;

            for (int li_texto = 0; li_texto < aBytes.Length; li_texto++)
            {
                li_valor = aBytes[li_texto] + aBytes[li_texto] + li_multiplicador;
                if (li_valor > 255)
                {
                    li_valor = li_valor - 255;
                }
                li_multiplicador++;
                lsRetorno.Append((char)li_valor);
            }

            return lsRetorno.ToString();
        }

        /// <summary>
        /// Base64-decodes the text and keeps only the bytes at even offsets (0, 2, 4 and so on). It
        /// then subtracts key characters from them in turn, cycling back to the start of the key. A
        /// result below 1 has 255 added, and each result becomes one char. Example: byte 30 with
        /// key char 23 gives 7; byte 5 with key char 23 gives -18, then 237.
        /// </summary>
        public static string descriptografar(string asTexto)
        {
            string lsRetorno = "";
            string lsChave = "";
            int li_valor;
            long li_valor2 = 0;
            byte[] byte2;
            int li_multiplicador = 0;

            lsChave = ajustaChave(ibytes);
            byte2 = System.Convert.FromBase64String(asTexto);

            byte[] bytes = new byte[byte2.Length / 2];
            for (int a = 0; a < byte2.Length; a++)
            {
                bytes[li_valor2] = byte2[a];
                a++;
                li_valor2++;
            }

            for (int li_texto = 0; li_texto < bytes.Length; li_texto++)
            {
                if (li_multiplicador >= lsChave.Length)
                {
                    li_multiplicador = 0;
                }

                int li_mult = (int)lsChave[li_multiplicador];

                li_valor = bytes[li_texto] - li_mult;
                if (li_valor < 1)
                {
                    li_valor = li_valor + 255;
                }

                lsRetorno = lsRetorno + ((char)li_valor);
                li_multiplicador++;
            }

            return lsRetorno;
        }        

        /// <summary>
        /// Encodes the text as code page 1252 bytes, then as Base64; descriptografarBase64 reverses
        /// both steps.
        /// </summary>
        public static string criptografarBase64(string asValor)
        {
            Byte[] ab_bytes = System.Text.Encoding.GetEncoding(1252).GetBytes(asValor);
            return System.Convert.ToBase64String(ab_bytes);
        }

        public static string descriptografarBase64(string asValor)
        {
            Byte[] ab_bytes = System.Convert.FromBase64String(asValor);
            return System.Text.Encoding.GetEncoding(1252).GetString(ab_bytes);
        }

    }
}
