namespace TorreTro_cSharp
{
    /// <summary>
    /// The loan-information socket service the Iceberg starter registers once for the Iceberg entry
    /// and financial-account groups when the salary-advance product is on (its event name is in the
    /// starters' hidden table); see ServicoEventoWebSocket.
    /// </summary>
    public class LoanInformationBanking : ServicoEventoWebSocket
    {
        public override string EventoName()
        {
            return VariaveisGlobaisConstantes.EVENTO_ADIANTAMENTO_SALARIAL;
        }
    }
}
