namespace TorreTro_cSharp
{
    /// <summary>
    /// The socket service the starters register for the LoanInformationBanking group (its event name is not
    /// in the project); see ServicoEventoWebSocket.
    /// </summary>
    public class LoanInformationBankingServices : ServicoEventoWebSocket
    {
    }
}
