using System;
using System.Linq;
using System.Text;

namespace 꽀
{
    public static class CodificadorSenha
    {
        public static byte[] ChaveComplemento;
        private static string getComplementoSenha(byte[] chave)
        {
            StringBuilder builder = new StringBuilder();
            int num = 1;
            int num2 = 0;
            while (num2 < chave.Length)
            {
                int num3 = (int)chave[num2] + (int)chave[num2] + num;
                if (num3 > 255)
                {
                    num3 -= 255;
                }
                num++;
                builder.Append((char)num3);
                num2++;
            }
            return builder.ToString();
        }
        public static string Decodificar(string valor)
        {
            string text = a.gv.꽵();
            string text2 = string.Empty;
            int num = 0;
            long num2 = 0L;
            byte[] array = null;
            int num3 = 0;
            text2 = CodificadorSenha.getComplementoSenha(CodificadorSenha.ChaveComplemento);
            array = Convert.FromBase64String(valor);
            byte[] array2 = new byte[array.Length / 2];
            for (int i = 0; i < array.Length; i++)
            {
                array2[num2] = array[i];
                i++;
                num2 += 1L;
            }
            for (int j = 0; j < array2.Length; j++)
            {
                if (num3 >= text2.Length)
                {
                    num3 = 0;
                }
                int num4 = (int)text2[num3];
                num = (int)array2[j] - num4;
                if (num < 1)
                {
                    num += 255;
                }
                text += ((char)num).ToString();
                num3++;
            }
            return text;
        }
        public static string EncodeBase64(string valor)
        {
            return Convert.ToBase64String(Encoding.GetEncoding(1252).GetBytes(valor));
        }
        public static string DecodeBase64(string valor)
        {
            byte[] bytes = Convert.FromBase64String(valor);
            return Encoding.GetEncoding(1252).GetString(bytes);
        }
        public static string Codificar(string valor)
        {
            if (string.IsNullOrEmpty(Criptografia.CriptografiaPB.ajustaChaveUsuario(CodificadorSenha.ChaveComplemento)))
            {
                return string.Empty;
            }
            if (string.IsNullOrWhiteSpace(valor))
            {
                return string.Empty;
            }
            Criptografia.CriptografiaPB.ibytes = CodificadorSenha.ChaveComplemento;
            StringBuilder stringBuilder = CodificadorSenha.criptografar_(valor);
            string str = a.gv.꽵();
            string cifrado = stringBuilder.ToString();
            int num = 0;
            while (num < cifrado.Length)
            {
                char value = cifrado[num];
                str += string.Format(a.gv.꼨꼘(), (int)value);
                num++;
            }
            return str;
        }
        private static StringBuilder criptografar_(string valor)
        {
            StringBuilder stringBuilder = new StringBuilder();
            string text = string.Empty;
            int num = 0;
            text = Criptografia.CriptografiaPB.ajustaChaveUsuario(CodificadorSenha.ChaveComplemento);
            int i = 0;
            while (i < valor.Length)
            {
                if (num >= text.Length)
                {
                    num = 0;
                }
                int num2 = 0;
                num2 = (int)Encoding.GetEncoding(a.gv.꼨꼣()).GetBytes(text[num].ToString())[0];
                int num3 = (int)valor[i] + num2;
                if (num3 > 255)
                {
                    num3 -= 255;
                }
                byte value = Convert.ToByte(num3);
                stringBuilder.Append(Convert.ToChar(value).ToString());
                num++;
                i++;
            }
            return stringBuilder;
        }
    }
}
