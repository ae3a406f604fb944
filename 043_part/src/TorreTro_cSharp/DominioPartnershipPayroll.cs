namespace TorreTro_cSharp
{
    /// <summary>
    /// The socket service the starters register for the ApuracaoAssistidaRecebimento group (its event name is in the
    /// starters' hidden table); see ServicoEventoWebSocket.
    /// </summary>
    public class DominioPartnershipPayroll : ServicoEventoWebSocket
    {
        public override string EventoName()
        {
            return VariaveisGlobaisConstantes.EVENTO_APURACAO_ASSISTIDA_RECEBIMENTO;
        }
    }
}
