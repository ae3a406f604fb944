using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;
using atendimento;
using atendimento.Transmissao.OnvioMessenger.DAO;

namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    /// <summary>
    /// Maps the chatbot data-cleanup table. The status and the two dates are nullable and may be
    /// null in the table.
    /// </summary>
    [TABLE_NAME("BETHADBA.GECHATBOT_LIMPEZA_DADOS")]
    public class ChatbotDataCleanup : TableBase<ChatbotDataCleanup>
    {
        private int chave;
        private Nullable<StatusLimpezaDados> statusLimpezaDados;
        private Nullable<DateTime> dataSolicitacaoLimpeza;
        private Nullable<DateTime> dataUltimaLimpeza;

        [COLUMN(atendimento.Solbenor.Contabil.Database.Attributes.DbType.Number, "CHAVE", Property = DbProperty.PrimaryKey)]
        public int Chave
        {
            get { return chave; }
            set { chave = value; }
        }

        [COLUMN(atendimento.Solbenor.Contabil.Database.Attributes.DbType.Number, "STATUS_LIMPEZA_DADOS")]
        public StatusLimpezaDados? StatusLimpezaDados
        {
            get { return statusLimpezaDados; }
            set { statusLimpezaDados = value; }
        }

        [COLUMN(atendimento.Solbenor.Contabil.Database.Attributes.DbType.Date, "DATA_SOLICITACAO_LIMPEZA")]
        public DateTime? DataSolicitacaoLimpeza
        {
            get { return dataSolicitacaoLimpeza; }
            set { dataSolicitacaoLimpeza = value; }
        }

        [COLUMN(atendimento.Solbenor.Contabil.Database.Attributes.DbType.Date, "DATA_ULTIMA_LIMPEZA")]
        public DateTime? DataUltimaLimpeza
        {
            get { return dataUltimaLimpeza; }
            set { dataUltimaLimpeza = value; }
        }
    }
}
