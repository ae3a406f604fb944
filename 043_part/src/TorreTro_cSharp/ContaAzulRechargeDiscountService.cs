namespace TorreTro_cSharp
{
    /// <summary>
    /// The socket service the starters register for the BaixaEncargosContaAzul group (its event name is in the
    /// starters' hidden table); see ServicoEventoWebSocket.
    /// </summary>
    public class ContaAzulRechargeDiscountService : ServicoEventoWebSocket
    {
        public override string EventoName()
        {
            return VariaveisGlobaisConstantes.EVENTO_BAIXA_ENCARGOS_CONTA_AZUL;
        }
    }
}
