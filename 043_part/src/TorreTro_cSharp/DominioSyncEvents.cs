namespace TorreTro_cSharp
{
    /// <summary>
    /// The socket service the starters register for the BrClientWebSocket group (its event name is in the
    /// starters' hidden table); see ServicoEventoWebSocket.
    /// </summary>
    public class DominioSyncEvents : ServicoEventoWebSocket
    {
        public override string EventoName()
        {
            return VariaveisGlobaisConstantes.EVENTO_BRCLIENT;
        }
    }
}
