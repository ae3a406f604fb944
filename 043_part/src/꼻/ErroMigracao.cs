namespace 꼻
{
    /// <summary>
    /// Written from its caller (OnvioMigrationAgent): one error of a migration step, a message
    /// (꽀()) and, optionally, the table it concerns (꽫(); empty when the error is not about a
    /// table). The queue log writes them as "table + separator + message".
    /// </summary>
    public class ErroMigracao
    {
        private readonly string mensagem;
        private readonly string tabela;

        public ErroMigracao(string mensagem)
            : this(string.Empty, mensagem)
        {
        }

        public ErroMigracao(string tabela, string mensagem)
        {
            this.tabela = tabela;
            this.mensagem = mensagem;
        }

        public string 꽀()
        {
            return this.mensagem;
        }

        public string 꽫()
        {
            return this.tabela;
        }
    }
}
