/*
 * Maps the cost settings row that coordinates data cleanup: CHAVE is the key, STATUS_LIMPEZA_DADOS
 * the requested or finished cleanup state, DATA_ULTIMA_LIMPEZA the day of the last cleanup.
 */
using System;
using atendimento.Solbenor.Contabil.Database;
using atendimento.Solbenor.Contabil.Database.Attributes;

namespace atendimento.AtendimentoOnvio.Custos.Banco
{
    [DbTable("BETHADBA.HRCUSTOS_GERAL")]
    public class CustosGeralDao : BaseDao<CustosGeralDao>
    {
        [DbColumn(DbType.Number, "CHAVE", Property = DbProperty.PrimaryKey)]
        public Int32 chave { get; set; }

        [DbColumn(DbType.Number, "STATUS_LIMPEZA_DADOS")]
        public StatusLimpezaDados? statusLimpezaDados { get; set; }

        [DbColumn(DbType.Date, "DATA_ULTIMA_LIMPEZA")]
        public DateTime? dataUltimaLimpeza { get; set; }
    }
}
