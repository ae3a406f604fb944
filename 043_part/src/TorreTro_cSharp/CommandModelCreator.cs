using atendimento.Enums;

namespace TorreTro_cSharp
{
    /// <summary>
    /// The queries of the socket starters (WebSocketOnvio, WebSocketOnvioIceberg), written from them.
    /// The execution groups of a destination are the service's control queries (꽀.SelectsServico, as the
    /// notification monitor reads them: any group of the destination says whether the socket is
    /// configured, its active groups say which services to register); those queries and the
    /// product queries are not in the project and fail plainly.
    /// </summary>
    public static class CommandModelCreator
    {
        public static string GetCommandExistsByDestinationType(DestinationType destino)
        {
            return 꽀.SelectsServico.SelectGruposDestino(destino);
        }

        public static string GetCommandByDestinationType(DestinationType destino)
        {
            return 꽀.SelectsServico.SelectGruposAtivosDestino(destino);
        }

        public static string GetCommandIsProductEnabled()
        {
            throw new System.NotSupportedException("O SQL que diz se o produto banking da empresa está ativo não faz parte do projeto.");
        }

        public static string GetCommandIsProductSalaryAdvance()
        {
            throw new System.NotSupportedException("O SQL que diz se o produto de adiantamento salarial está ativo não faz parte do projeto.");
        }
    }
}
