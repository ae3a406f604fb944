namespace atendimento.Threads
{
    /// <summary>
    /// The settings of one service run: the audit table it works on (when the run goes table by
    /// table) and whether the run met an error.
    /// </summary>
    public class Configuracao
    {
        public TabelaAuditoria Tabela { get; private set; }

        public bool Erro { get; private set; }

        public void Definir(TabelaAuditoria tabela)
        {
            this.Tabela = tabela;
        }

        public void DefinirErro(bool erro)
        {
            this.Erro = erro;
        }
    }
}
