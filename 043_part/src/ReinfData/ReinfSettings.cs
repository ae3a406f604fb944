namespace ReinfData
{
    /// <summary>
    /// The Reinf settings of a transmitter (its protected Settings). Nothing in the checkout reads
    /// or sets them: the certificate path and password are read from the job's parameters by the
    /// query (꽋.TransmissaoReinf), so the type carries no members.
    /// </summary>
    public class ReinfSettings
    {
    }
}
