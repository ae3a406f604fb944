using Newtonsoft.Json;
using atendimento.Solbenor.Contabil.Database.Attributes;

namespace 꼻
{
    using 꽷;

    /// <summary>
    /// The office's SIEG session row (whether the API is activated and the credentials are valid),
    /// the one MonitorServico keeps in step with the platform's answer. The table and columns, and
    /// the names in the platform's JSON, are those of the window's copy of this record (058's
    /// AtendimentoSolbenor.API.DadosSessaoSieg, on the older BaseDao); this one is the service's,
    /// on DbEntity.
    /// </summary>
    [DbTable("BETHADBA.GESIEG_DADOS_SESSAO_COMPANY")]
    public class DadosSessaoSieg : DbEntity<DadosSessaoSieg>
    {
        [DbColumn(DbType.Number, "CHAVE", Property = DbProperty.PrimaryKey)]
        [JsonProperty("chave")]
        public int? 꼣꼧 { get; set; }

        [DbColumn(DbType.Number, "API_ATIVADA")]
        [JsonProperty("TrApiActivated")]
        public bool? 꼣꽝 { get; set; }

        [DbColumn(DbType.Number, "CREDENCIAIS_VALIDAS")]
        [JsonProperty("ValidCredentials")]
        public bool? 꼣꼜 { get; set; }
    }
}
