using atendimento.Enums;

namespace atendimento.AtendimentoOnvio.Core
{
    /// <summary>
    /// A post of the cost module (the cleanup's URL-short services): its action type, the sequence
    /// of the send it went in, the definition of its event (its table's endpoint and version) and
    /// the error message it ends with.
    /// </summary>
    public class AbstractPostInClearDatabase : AbstractPost
    {
        public ActionType ActionType()
        {
            return ((global::꽀.DadosAcaoServico)this).TipoAcao();
        }

        public long SequenciaAQ()
        {
            return ((global::꽀.DadosAcaoServico)this).SequencialEnvio();
        }

        public EventDefinition EventDefinition()
        {
            return new EventDefinition(((global::꽀.DadosAcaoServico)this).Tabela());
        }

        public void SetErrorMessage(string pErrorMessage)
        {
            ((global::꽀.DadosAcaoServico)this).DefinirErro(pErrorMessage);
        }
    }
}
