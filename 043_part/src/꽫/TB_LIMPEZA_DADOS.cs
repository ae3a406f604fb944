using System;
using System.Data;
using atendimento.Transmissao.OnvioMessenger.DAO;

namespace 꽫
{
    /// <summary>
    /// Written from its caller (MultiBasesMaintenance): the one row of the chatbot data-cleanup
    /// table, BETHADBA.GECHATBOT_LIMPEZA_DADOS, whose columns the project maps in
    /// Onvio...ChatbotDataCleanup (CHAVE, STATUS_LIMPEZA_DADOS, DATA_SOLICITACAO_LIMPEZA,
    /// DATA_ULTIMA_LIMPEZA). PARAM_COD is the key, PARAM_VALOR the status, PARAM_ULT_DT the date
    /// the cleanup was asked for (the caller waits 30 days from it) and PARAM_DT_LIMPEZA the date
    /// it was done (the caller sets it when it finishes).
    /// </summary>
    public class TB_LIMPEZA_DADOS
    {
        public const string TABELA = "BETHADBA.GECHATBOT_LIMPEZA_DADOS";

        public int? PARAM_COD { get; set; }

        public StatusLimpezaDados? PARAM_VALOR { get; set; }

        public DateTime? PARAM_ULT_DT { get; set; }

        public DateTime? PARAM_DT_LIMPEZA { get; set; }

        /// <summary>
        /// The select of the row; with a key set, only that row (the key goes as the parameter
        /// CHAVE, which the caller binds). The flag (quoted column names) is
        /// accepted for the callers' signature; Sybase takes the names as written either way.
        /// </summary>
        public string GenerateSqlQuery(bool nomesEntreAspas)
        {
            string q = nomesEntreAspas ? "\"" : "";
            string sql = "SELECT " + q + "CHAVE" + q + ", " + q + "STATUS_LIMPEZA_DADOS" + q + ", " + q + "DATA_SOLICITACAO_LIMPEZA" + q + ", "
                + q + "DATA_ULTIMA_LIMPEZA" + q + " FROM " + TABELA;
            if (this.PARAM_COD.HasValue)
            {
                sql += " WHERE " + q + "CHAVE" + q + " = ?";
            }
            return sql;
        }

        public void FillFromDataRow(DataRow linha)
        {
            this.PARAM_COD = linha["CHAVE"] == DBNull.Value ? (int?)null : Convert.ToInt32(linha["CHAVE"]);
            this.PARAM_VALOR = linha["STATUS_LIMPEZA_DADOS"] == DBNull.Value ? (StatusLimpezaDados?)null : (StatusLimpezaDados)Convert.ToInt32(linha["STATUS_LIMPEZA_DADOS"]);
            this.PARAM_ULT_DT = linha["DATA_SOLICITACAO_LIMPEZA"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(linha["DATA_SOLICITACAO_LIMPEZA"]);
            this.PARAM_DT_LIMPEZA = linha["DATA_ULTIMA_LIMPEZA"] == DBNull.Value ? (DateTime?)null : Convert.ToDateTime(linha["DATA_ULTIMA_LIMPEZA"]);
        }
    }
}
