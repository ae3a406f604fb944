using atendimento.Enums;

namespace TransbordoUniversal
{
    /// <summary>The filter of a destination's franchise history (ExecutorProtocolo.lancarCreditoFranquia): not in the project, it fails plainly.</summary>
    public static class FiltroFranquia
    {
        public static string obterFiltro(DestinationType destino)
        {
            throw new System.NotSupportedException("TransbordoUniversal.FiltroFranquia: o filtro (SQL) do histórico da franquia do destino " + (int)destino + " não faz parte do projeto.");
        }
    }
}
