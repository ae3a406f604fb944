namespace TorreTro_cSharp
{
    /// <summary>
    /// The loan-information socket service the Iceberg starter registers once for the Iceberg entry
    /// and financial-account groups when the salary-advance product is on (its event name is not
    /// in the project); see ServicoEventoWebSocket.
    /// </summary>
    public class LoanInformationBanking : ServicoEventoWebSocket
    {
    }
}
