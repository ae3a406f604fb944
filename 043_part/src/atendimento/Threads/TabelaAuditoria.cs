namespace atendimento.Threads
{
    /// <summary>
    /// One audit table a thread goes through (its name), with the report of its own run when it has
    /// one.
    /// </summary>
    public class TabelaAuditoria
    {
        public string Nome { get; set; }

        public atendimento.Servicos.RetornoServico Retorno { get; set; }
    }
}
