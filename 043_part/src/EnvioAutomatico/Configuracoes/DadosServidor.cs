namespace Configuracoes
{
    /// <summary>
    /// The database server the automatic send runs against (ProcessadorAtendimento): its name, read
    /// once per process from the database; until then it is the default text, which tells the run
    /// to read it. Written from its caller.
    /// </summary>
    public static class DadosServidor
    {
        private static string nomeServidor;

        public static string NomeServidor
        {
            get { return nomeServidor ?? Recursos.Idiomas.TextoPadrao(); }
            set { nomeServidor = value; }
        }
    }
}
