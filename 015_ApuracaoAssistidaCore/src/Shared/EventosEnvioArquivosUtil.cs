using System.Collections.Generic;
using System.Text;

namespace ApuracaoAssistida.Core.Shared
{
    /// <summary>
    /// The events sent (EFEVENTOS_ENVIO_ARQUIVOS, alias EVENTOS): their descriptions, as in each
    /// event's descEvento, and the condition that keeps only the latest envio of each event of a note.
    /// </summary>
    internal static class EventosEnvioArquivosUtil
    {
        private static readonly Dictionary<int, string> Descricoes = new Dictionary<int, string>
        {
            { 110001, "Cancelamento de Evento" },
            { 112110, "Informação de efetivo pagamento integral para liberar crédito presumido do adquirente" },
            { 112120, "Importação em ALC/ZFM não convertida em isenção" },
            { 112130, "Perecimento, perda, roubo ou furto durante o transporte contratado pelo fornecedor" },
            { 112140, "Fornecimento não realizado com pagamento antecipado" },
            { 112150, "Atualização da Data de Previsão de Entrega" },
            { 211120, "Destinação de item para consumo pessoal" },
            { 211124, "Perecimento, perda, roubo ou furto durante o transporte contratado pelo adquirente" },
            { 211130, "Imobilização de Item" },
            { 211150, "Solicitação de Apropriação de Crédito para bens e serviços que dependem de atividade do adquirente" }
        };

        /// <summary>Empty for an unknown event.</summary>
        public static string ObterDescricaoEvento(int idEvento)
        {
            string descricao;
            return Descricoes.TryGetValue(idEvento, out descricao) ? descricao : string.Empty;
        }

        /// <summary>CASE over alias.ID_EVENTO giving the description; NULL for an unknown event.</summary>
        public static string ObterCaseTipoEvento(string alias)
        {
            var sql = new StringBuilder("CASE ").Append(alias).Append(".ID_EVENTO");
            foreach (KeyValuePair<int, string> evento in Descricoes)
            {
                sql.Append(" WHEN ").Append(evento.Key).Append(" THEN '").Append(evento.Value.Replace("'", "''")).Append('\'');
            }
            return sql.Append(" END").ToString();
        }

        /// <summary>"AND ..." with a trailing space: the row is the latest envio of its company, event and note.</summary>
        public static string ObterCondicaoEnvioValido()
        {
            return "AND EVENTOS.I_ENVIO = (SELECT MAX(ULTIMO.I_ENVIO) FROM BETHADBA.EFEVENTOS_ENVIO_ARQUIVOS ULTIMO "
                + "WHERE ULTIMO.CODI_EMP = EVENTOS.CODI_EMP AND ULTIMO.ID_EVENTO = EVENTOS.ID_EVENTO AND ULTIMO.CODI_NOTA = EVENTOS.CODI_NOTA) ";
        }
    }
}
