using atendimento.Enums;

namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// The dispatch information of an action (InfoOrchestration.InformationDispatch): its transfer
    /// table (꽀.DadosAcaoServico's table) and its lot, the send of the group it went in (꽀.DadosAcaoServico's send sequence),
    /// which the follow-up requests are queued with as their commit version.
    /// </summary>
    public class DispatchInformation
    {
        private readonly 꽀.DadosAcaoServico acao;

        public DispatchInformation(꽀.DadosAcaoServico acao)
        {
            this.acao = acao;
        }

        public TransferTables TransferFile()
        {
            return this.acao.Tabela() == null ? TransferTables.Indefinida : this.acao.Tabela().Tabela();
        }

        public int LoteId()
        {
            return (int)this.acao.SequencialEnvio();
        }
    }
}
