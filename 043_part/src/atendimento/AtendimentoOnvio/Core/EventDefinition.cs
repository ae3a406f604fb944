namespace atendimento.AtendimentoOnvio.Core
{
    /// <summary>
    /// The definition of a post's event: its transfer table's endpoint (a template where the
    /// notice, the table's record-layout version, goes in) and that version (the window's
    /// DadosTabela.isEndPoint and iiVersaoXML).
    /// </summary>
    public class EventDefinition
    {
        private readonly 꽀.DadosTabelaServico tabela;

        public EventDefinition(꽀.DadosTabelaServico pTabela)
        {
            this.tabela = pTabela;
        }

        public string Definition()
        {
            return this.tabela.EndPoint();
        }

        public int Notice()
        {
            return this.tabela.VersaoXml();
        }
    }
}
