/*
 * Maps one row of the session table onto properties that BaseDao reads by reflection. CHAVE is the
 * key. The two nullable flags are stored as numbers: a null flag is selected, and a set flag
 * becomes a WHERE predicate.
 */
using atendimento.Solbenor.Contabil.Database.Attributes;
using atendimento.Solbenor.Contabil.Database;

namespace atendimento.AtendimentoSolbenor.API
{
    [DbTable("BETHADBA.GESIEG_DADOS_SESSAO_COMPANY")]
    public class DadosSessaoSieg : BaseDao<DadosSessaoSieg>
    {
        [DbColumn(DbType.Number, "CHAVE", Property = DbProperty.PrimaryKey)]
        public int chave { get; set; }

        [DbColumn(DbType.Number, "API_ATIVADA")]
        public bool? TrApiActivated { get; set; }
        
        [DbColumn(DbType.Number, "CREDENCIAIS_VALIDAS")]
        public bool? ValidCredentials { get; set; }
   }
}
