namespace TorreTro_cSharp
{
    /// <summary>
    /// The socket service the starters register for the LancamentosIceberg group (its event name is in the
    /// starters' hidden table); see ServicoEventoWebSocket.
    /// </summary>
    public class IcebergEventsServices : ServicoEventoWebSocket
    {
        public override string EventoName()
        {
            return VariaveisGlobaisConstantes.EVENTO_LANCAMENTOS_ICEBERG;
        }
    }
}
