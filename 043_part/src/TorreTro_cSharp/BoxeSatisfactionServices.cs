namespace TorreTro_cSharp
{
    /// <summary>
    /// The socket service the starters register for the OnvioBoxe group (its event name is in the
    /// starters' hidden table); see ServicoEventoWebSocket.
    /// </summary>
    public class BoxeSatisfactionServices : ServicoEventoWebSocket
    {
        public override string EventoName()
        {
            return VariaveisGlobaisConstantes.EVENTO_BOXE_SATISFACAO;
        }
    }
}
