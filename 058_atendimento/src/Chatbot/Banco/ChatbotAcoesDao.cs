/*
 * Maps rows of BETHADBA.GECHATBOT_ACOES through the column attributes that the BaseDao base class
 * reads, with CODIGO as the primary key.
 */
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;
using System;

namespace atendimento.Chatbot.Banco
{
    [DbTable("BETHADBA.GECHATBOT_ACOES")]
    public class ChatbotAcoesDao : BaseDao<ChatbotAcoesDao>
    {
        [DbColumn(DbType.Number, "CODIGO", Property = DbProperty.PrimaryKey)]
        public int? chave { get; set; }

        [DbColumn(DbType.Number, "SITUACAO", Property = DbProperty.SimpleColumn)]
        public int? situacao { get; set; }
        
        /// <summary>
        /// The DATA_HORA_INSERCAO column is exposed under the property name dataUltimaLimpeza.
        /// </summary>
        [DbColumn(DbType.Date, "DATA_HORA_INSERCAO")]
        public DateTime? dataUltimaLimpeza { get; set; }
    }
}
