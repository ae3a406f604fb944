using System;
using System.Collections.Generic;
using System.Text;

namespace Criptografia
{
    public static class CriptografiaPB
    {
        public const int TIPO_CHAVE_USUARIO    = 1;
        public const int TIPO_CHAVE_LIBERACAO = 2;
        public static byte[] ibytes;

        public static string ajustaChaveUsuario(byte[] aBytes)
        {
            string varRetorno = "";
            int aiCompara = 0;
            int aiFinal = 1;
            byte[] ibytes = new byte[1];

            for (int ii = 0; ii < aBytes.Length; ii++)
            {
                aiCompara = aBytes[ii] + aBytes[ii] + aiFinal;
                if (aiCompara > 255)
                    aiCompara = aiCompara - 255;

                ibytes[0] = Convert.ToByte(aiCompara);
                varRetorno = varRetorno + Encoding.GetEncoding("windows-1252").GetChars(ibytes)[0].ToString();
                aiFinal = aiFinal + 1;
            }
            return varRetorno;
        }

        private static string ajustaChaveLiberacao(byte[] aBytes)
        {
            string varRetorno = "";
            int aiCompara = 0;
            int aiFinal = 1;

            for (int ii = 0; ii < aBytes.Length; ii++)
            {
                aiCompara = aBytes[ii] + aBytes[ii] + aiFinal;
                if (aiCompara > 255)
                    aiCompara = aiCompara - 255;
                aiFinal = aiFinal + 1;

                varRetorno = varRetorno + ((char)aiCompara).ToString();
            }
            return varRetorno;
        }

        public static string criptografar(string asTexto, int aiTipoChave = 1, string asEncodingChars = "windows-1252")
        {
            string lsTextoCript = "";
            string lsChave = "";
            int liAscChave, liTextoCriptAsc, liPosicaoCaracterChave = 0;
            byte[] ibytes = new byte[1];

            if (aiTipoChave == TIPO_CHAVE_USUARIO)
                lsChave = ajustaChaveUsuario(CriptografiaPB.ibytes);
            else
                lsChave = ajustaChaveLiberacao(CriptografiaPB.ibytes);

            for (int ii = 0; ii < asTexto.Length; ii++)
            {
                if (liPosicaoCaracterChave >= lsChave.Length)
                    liPosicaoCaracterChave = 0;

                liAscChave = System.Text.Encoding.GetEncoding("windows-1252").GetBytes(lsChave[liPosicaoCaracterChave].ToString())[0];

                liTextoCriptAsc = System.Text.Encoding.GetEncoding("windows-1252").GetBytes(asTexto[ii].ToString())[0] + liAscChave;
                if (liTextoCriptAsc > 255)
                {
                    liTextoCriptAsc = liTextoCriptAsc - 255;
                }
                ibytes[0] = Convert.ToByte(liTextoCriptAsc);
                lsTextoCript += System.Text.Encoding.GetEncoding(asEncodingChars).GetChars(ibytes)[0].ToString();

                liPosicaoCaracterChave += 1;
            }

            return lsTextoCript;
        }

        public static string descriptografar(string asTexto, int aiTipoChave = 1)
        {
            string lsChave = "";
            string lsTextoDeriptografado = "";
            int liAscChave, liTextoDecriptAsc;
            long vBytes = 0;
            int liPosicaoCaracterChave = 0;

            if (aiTipoChave == TIPO_CHAVE_USUARIO)
                lsChave = ajustaChaveUsuario(ibytes);
            else
                lsChave = ajustaChaveLiberacao(ibytes);

            byte[] vBuffer = Convert.FromBase64String(asTexto);
            byte[] vBuffer2 = new byte[vBuffer.Length / 2];

            // Remove-byte
            for (int iiCont = 0; iiCont < vBuffer.Length; iiCont++)
            {
                vBuffer2[vBytes] = vBuffer[iiCont];
                iiCont++;
                vBytes++;
            }

            for (int ii = 0; ii < vBuffer2.Length; ii++)
            {
                if (liPosicaoCaracterChave >= lsChave.Length)
                    liPosicaoCaracterChave = 0;

                liAscChave = System.Text.Encoding.GetEncoding("windows-1252").GetBytes(lsChave[liPosicaoCaracterChave].ToString())[0];

                liTextoDecriptAsc = vBuffer2[ii] - liAscChave;
                if (liTextoDecriptAsc < 1)
                {
                    liTextoDecriptAsc = liTextoDecriptAsc + 255;
                }

                lsTextoDeriptografado += ((char)liTextoDecriptAsc).ToString();
                liPosicaoCaracterChave += 1;
            }

            return lsTextoDeriptografado;
        }

        public static string criptografarBase64(string asValor, string asEncoding = "windows-1252")
        {
            return Convert.ToBase64String(System.Text.Encoding.GetEncoding(asEncoding).GetBytes(asValor));
        }

        public static string descriptografarBase64(string asValor)
        {
            byte[] data = Convert.FromBase64String(asValor);

            return Encoding.GetEncoding(1252).GetString(data);
        }

        public static string trocaCaracteres(string asSenha)
        {
            List<string> varTrocarCaracteres = new List<string>();

            varTrocarCaracteres.Add("\\a");
            varTrocarCaracteres.Add("\\b");
            varTrocarCaracteres.Add("\\f");
            varTrocarCaracteres.Add("\\n");
            varTrocarCaracteres.Add("\\r");
            varTrocarCaracteres.Add("\\t");
            varTrocarCaracteres.Add("\\v");
            varTrocarCaracteres.Add("\\\\");
            varTrocarCaracteres.Add("\\\'");
            varTrocarCaracteres.Add("\\?");
            varTrocarCaracteres.Add("\\O");            
            varTrocarCaracteres.Add("\\x");           
            varTrocarCaracteres.Add(";");           

            string varRetorno = asSenha;
            foreach (string varTrocarCaracter in varTrocarCaracteres)
            {
                varRetorno = varRetorno.Replace(varTrocarCaracter, "0"); ;
            }

            return varRetorno;
        }
    }
}
