/*
 * Maps one row of the chatbot data-cleanup table for DbEntity: an integer key, a cleanup status,
 * and the request and last-cleanup dates.
 */
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;
using atendimento;
using atendimento.Transmissao.OnvioMessenger.DAO;

namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    // Inside the namespace, so DbTable/DbColumn bind to 꽷's (the attributes DbEntity reads).
    using 꽷;

    /// <summary>
    /// DbEntity reads this table name and the DbColumn attributes below to map the properties.
    /// </summary>
    [DbTable("BETHADBA.GECHATBOT_LIMPEZA_DADOS")]
    public class ChatbotDataCleanup : DbEntity<ChatbotDataCleanup>
    {
        private int chave;
        private Nullable<StatusLimpezaDados> statusLimpezaDados;
        private Nullable<DateTime> dataSolicitacaoLimpeza;
        private Nullable<DateTime> dataUltimaLimpeza;

        /// <summary>
        /// CHAVE is the only column marked as primary key.
        /// </summary>
        [DbColumn(atendimento.Solbenor.Contabil.Database.Attributes.DbType.Number, "CHAVE", Property = DbProperty.PrimaryKey)]
        public int Chave
        {
            get { return chave; }
            set { chave = value; }
        }

        /// <summary>
        /// The status and both dates are nullable, so each can be left without a value. The status
        /// is stored as a number column.
        /// </summary>
        [DbColumn(atendimento.Solbenor.Contabil.Database.Attributes.DbType.Number, "STATUS_LIMPEZA_DADOS")]
        public StatusLimpezaDados? StatusLimpezaDados
        {
            get { return statusLimpezaDados; }
            set { statusLimpezaDados = value; }
        }

        [DbColumn(atendimento.Solbenor.Contabil.Database.Attributes.DbType.Date, "DATA_SOLICITACAO_LIMPEZA")]
        public DateTime? DataSolicitacaoLimpeza
        {
            get { return dataSolicitacaoLimpeza; }
            set { dataSolicitacaoLimpeza = value; }
        }

        [DbColumn(atendimento.Solbenor.Contabil.Database.Attributes.DbType.Date, "DATA_ULTIMA_LIMPEZA")]
        public DateTime? DataUltimaLimpeza
        {
            get { return dataUltimaLimpeza; }
            set { dataUltimaLimpeza = value; }
        }
    }
}
