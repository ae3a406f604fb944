// Stands in for "krip", the product's cipher library (not in the checkout), which 028 uses to store
// the proxy password (BackupNuvem.Banco.DadosInternet) and to read the stored manager password
// (ServicoBackupNuvem.FuncaoRecuperarSenha). Only the called members. Its key and its cipher are not
// known, so none is made up: each member fails plainly. Compiled into the project that uses it.
using System;

namespace krip
{
    public static class GeradorChave
    {
        public static byte[] gerarChave()
        {
            throw new NotSupportedException("krip: a chave da biblioteca de cifra não faz parte do projeto.");
        }
    }

    public static class Dominios
    {
        public static byte[] Chave { get; set; }

        public static string Criptografar(string asTexto, int aiModo, string asVetor = null)
        {
            throw new NotSupportedException("krip: a cifra da biblioteca não faz parte do projeto.");
        }

        public static string Criptografar(string asTexto, string asSalt)
        {
            throw new NotSupportedException("krip: a cifra da biblioteca não faz parte do projeto.");
        }
    }
}
