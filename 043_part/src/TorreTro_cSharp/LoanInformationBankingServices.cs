namespace TorreTro_cSharp
{
    /// <summary>
    /// The socket service the starters register for the LoanInformationBanking group (its event name is in the
    /// starters' hidden table); see ServicoEventoWebSocket.
    /// </summary>
    public class LoanInformationBankingServices : ServicoEventoWebSocket
    {
        public override string EventoName()
        {
            return VariaveisGlobaisConstantes.EVENTO_LOAN_INFORMATION_BANKING;
        }
    }
}
