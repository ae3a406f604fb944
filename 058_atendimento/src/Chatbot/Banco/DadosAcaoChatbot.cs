/*
 * Holds one chatbot action. Properties marked with JsonProperty are bound to external JSON names
 * such as id, externalId and workload. The others, like Codigo, Situacao and the processing times,
 * are read and written by Newtonsoft.Json under their own names.
 */
using Newtonsoft.Json;
using System;

namespace atendimento.Chatbot.Banco
{
    public class DadosAcaoChatbot
    {
        public int Codigo { get; set; }
        [JsonProperty("id")]
        public string GuidOnvio { get; set; }
        [JsonProperty("externalId")]
        public string GuidExterno { get; set; }
        [JsonProperty("companyId")]
        public string GuidOnvioEscritorio { get; set; }
        [JsonProperty("clientId")]
        public string GuidOnvioEmpresa { get; set; }
        [JsonProperty("requestedByClientUserContactId")]
        public string GuidContato { get; set; }
        /// <summary>
        /// Like Parametros, typed as Object, so Newtonsoft.Json keeps the nested contact data as
        /// its own token objects rather than a typed class.
        /// </summary>
        [JsonProperty("requestedByClientUserContact")]
        public Object DadosContato { get; set; }
        [JsonProperty("workId")]
        public string GuidRelatorio { get; set; }
        public int? CodigoRelatorio { get; set; }
        public int TempoLimiteExecucao { get; set; }
        public SituacaoProcessamento Situacao { get; set; }
        public int DependeEscritorio { get; set; }
        [JsonProperty("workload")]
        public Object Parametros { get; set; }
        [JsonProperty("externalCreateDate")]
        public DateTime DataHoraSolicitacaoExterna { get; set; }
        [JsonProperty("createDate")]
        public DateTime DataHoraSolicitacaoOnvio { get; set; }
        public DateTime DataHoraSolicitacaoContabil { get; set; }
        public DateTime? DataHoraInicioProcessamento { get; set; }
        public DateTime? DataHoraFimProcessamento { get; set; }
        public string Conexao { get; set; }
    }
}
