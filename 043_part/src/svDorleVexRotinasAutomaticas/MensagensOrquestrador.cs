namespace svDorleVexRotinasAutomaticas
{
    using atendimento.Enums;

    /// <summary>
    /// The messages a MIDIS routine leaves for the orchestrator while it runs: the service's group
    /// log (꽀.LogGrupo, GEATENDIMENTOLOG rows) under the names these routines use. Stopping the count of
    /// a group or a table tags the rows that follow with it; restarting the count for an execution
    /// tags them with that execution's sequence; a log line is a row of the given type.
    /// </summary>
    public class MensagensOrquestrador : global::꽀.LogGrupo
    {
        public void AdicionarMensagemPararContagemTempo(ExecutionGroup grupo)
        {
            this.DefinirGrupo(grupo);
        }

        public void AdicionarMensagemPararContagemTempo(TransferTables tabela)
        {
            this.DefinirTabela(tabela);
        }

        public void AdicionarMensagemReiniciarContagemTempo(long seqExecucao)
        {
            this.DefinirCodigoAcao(seqExecucao);
        }

        public void AdicionarLog(string mensagem, int tipo)
        {
            this.GravarLog(mensagem, tipo, 0L, SolutionCodes.None);
        }
    }
}
