using Newtonsoft.Json;

namespace atendimento.Auditoria.ExcluirAuditorias
{
    /// <summary>
    /// The notification written to RNOTIFICACOES after an automatic deletion of the invoice
    /// history: who and where (client, system version, user, login), when, what kind, and the
    /// parameters of the deletion. JSON names in the snake case of the parameters it carries.
    /// </summary>
    public class NotificacaoExclusaoHistorico
    {
        [JsonProperty("nome_cliente")]
        public string NomeCliente { get; set; }

        [JsonProperty("versao_sistema")]
        public string VersaoSistema { get; set; }

        [JsonProperty("nome_usuario")]
        public string NomeUsuario { get; set; }

        [JsonProperty("login")]
        public string Login { get; set; }

        [JsonProperty("data_hora")]
        public string DataHora { get; set; }

        [JsonProperty("usuario")]
        public string Usuario { get; set; }

        [JsonProperty("tipo")]
        public string Tipo { get; set; }

        [JsonProperty("origem")]
        public string Origem { get; set; }

        [JsonProperty("dados")]
        public ModelAUHistoricoParametroExclusao Dados { get; set; }
    }
}
