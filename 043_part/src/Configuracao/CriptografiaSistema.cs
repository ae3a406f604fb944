namespace Configuracao
{
    /// <summary>
    /// Decodes the stored encryption code with the system key (VerificaConfigInicial): the
    /// service's 꽀.CodificadorSenha, whose key is set first and read from static state, under the
    /// names this caller uses.
    /// </summary>
    public static class CriptografiaSistema
    {
        public static byte[] ChaveBase
        {
            get { return 꽀.CodificadorSenha.ChaveComplemento; }
            set { 꽀.CodificadorSenha.ChaveComplemento = value; }
        }

        public static string Converte(string valor)
        {
            return 꽀.CodificadorSenha.Decodificar(valor);
        }
    }
}
