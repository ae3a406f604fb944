namespace Dominio.AgenteDorleVex.Domain.ESocial.Ingestao
{
    /// <summary>
    /// Reads one row of the pending-events query into an EventoIngestao.
    /// </summary>
    internal static class EventoIngestaoConversor
    {
        public static EventoIngestao Converter(System.Data.DataRow linha)
        {
            return new EventoIngestao
            {
                Identificador = System.Convert.ToInt64(linha[global::Dominio.AgenteDorleVex.Domain.ESocial.Api.TextosIngestao.ColunaIdentificadorEvento()]),
                Conteudo = System.Convert.ToString(linha[global::Dominio.AgenteDorleVex.Domain.ESocial.Api.TextosIngestao.ColunaConteudoEvento()])
            };
        }
    }
}
