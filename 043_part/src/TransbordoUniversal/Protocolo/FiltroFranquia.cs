using atendimento.Enums;

namespace TransbordoUniversal
{
    /// <summary>The filter of a destination's franchise history (ExecutorProtocolo.lancarCreditoFranquia), from the executor's hidden table.</summary>
    public static class FiltroFranquia
    {
        public static string obterFiltro(DestinationType destino)
        {
            return string.Format(TextosTransbordo.FiltroHistoricoFranquia(), (int)destino);
        }
    }
}
