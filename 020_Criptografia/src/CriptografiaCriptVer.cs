using System;
using System.IO;
using System.Text;

namespace Criptografia
{
    public class CriptografiaCriptVer
    {
        private const string _chaveDecript = "SQL Garrovio";
        private string _chaveCript = "";
        private int _posicaoCaracterChaveDecript;
        private int _posicaoCaracterChaveCript;

        public void Descriptografar(string dirOrigem, string dirDest)
        {
            string conteudoDecript = "";
            byte[] conteudoCript = File.ReadAllBytes(dirOrigem);

            foreach (var item in conteudoCript)
            {
                char caracter = (char)item;
                if (_posicaoCaracterChaveDecript >= _chaveDecript.Length)
                    _posicaoCaracterChaveDecript = 0;
                int asc = EncontrarCodigoAscDoCaracter(caracter, false);

                conteudoDecript += Convert.ToChar(asc).ToString();
                _posicaoCaracterChaveDecript++;
            }

            WriteFile(conteudoDecript, dirDest);
        }

        public string ObtemNumeroSerieBase64(string conteudoCript, byte[] chaveBytes)
        {
            this._chaveCript = ObterChaveCriptografia(chaveBytes);
            return CriptografarBase64NumeroSerie(conteudoCript);
        }

        private string ObterChaveCriptografia(byte[] aBytes)
        {
            string varRetorno = "";
            int aiCompara = 0;
            int aiFinal = 0;

            for (int ii = 0; ii < (int)aBytes.Length; ii++)
            {
                aiCompara = aBytes[ii] + aBytes[ii] + aiFinal + 1;
                if (aiCompara > 255)
                {
                    aiCompara = aiCompara - 255;
                }

                varRetorno = varRetorno + ((char)aiCompara).ToString();
                aiFinal = aiFinal + 1;
            }
            return varRetorno;
        }

        private string CriptografarBase64NumeroSerie(string conteudoCript)
        {
            string conteudoBase64A = "";
            string buffer = conteudoCript;

            foreach (var item in buffer)
            {
                char caracter = item;
                if (_posicaoCaracterChaveCript >= _chaveCript.Length)
                    _posicaoCaracterChaveCript = 0;

                conteudoBase64A += System.Convert.ToChar(EncontrarCodigoAscDoCaracter(caracter)).ToString();
                _posicaoCaracterChaveCript++;
            }

            return System.Convert.ToBase64String(System.Text.Encoding.Unicode.GetBytes(conteudoBase64A));
        }

        private int EncontrarCodigoAscDoCaracter(char item, bool encriptar = true)
        {
            int varAsc;

            if (encriptar)
            {
                varAsc = Asc(item) + this._chaveCript.ToCharArray()[_posicaoCaracterChaveCript];
                if (varAsc > 255)
                {
                    varAsc -= 255;
                }
            }
            else
            {
                varAsc = Asc(item) - Asc(_chaveDecript[_posicaoCaracterChaveDecript]);
                if (varAsc < 1)
                {
                    varAsc += 255;
                }
            }

            return varAsc;
        }

        private int Asc(char letra)
        {
            return Convert.ToInt32(letra);
        }

        private void WriteFile(string conteudo, string dirDest)
        {
            StreamWriter trwNomeCgc = new StreamWriter(dirDest);
            trwNomeCgc.Write(conteudo);
            trwNomeCgc.Close();
        }
    }
}
