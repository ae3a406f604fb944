namespace Dominio.AgenteDorleVex.Domain.ESocial.Api
{
    /// <summary>
    /// Root of the JSON batch. The contracting entity is left out when null. The events list is
    /// always written, and a null list is written as null.
    /// </summary>
    internal class ApiEnvioLote
    {
        private ApiEntidadeContratante entidadeContratante;

        private System.Collections.Generic.List<ApiEvento> eventos;

        /// <summary>
        /// Obtém ou define a entidade desta solicitação.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("hiringEntity", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ApiEntidadeContratante EntidadeContratante
        {
            get { return this.entidadeContratante; }
            set { this.entidadeContratante = value; }
        }

        /// <summary>
        /// Obtém ou define os eventos desta solicitação.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("events")]
        public System.Collections.Generic.List<ApiEvento> Eventos
        {
            get { return this.eventos; }
            set { this.eventos = value; }
        }
    }

    /// <summary>
    /// One event in the batch. Its id and type are always written, even when null. The remaining
    /// fields are left out when null.
    /// </summary>
    internal class ApiEvento
    {
        private string idEvento;

        private string tipoEvento;

        /// <summary>
        /// The timestamp is kept as a string, so the JSON format comes from whatever fills it in,
        /// not from Newtonsoft's date settings.
        /// </summary>
        private string dataHoraEvento;

        /// <summary>
        /// The same JSON name, hiringEntity, also appears on the batch. This lets each event carry
        /// its own entity next to the batch-level one.
        /// </summary>
        private ApiEntidadeContratante entidadeContratante;

        private ApiEmpregado empregado;

        private ApiInformacoesContabeis informacoesContabeis;

        private ApiDadosAdicionais dadosAdicionais;

        /// <summary>
        /// Status history. The first entry reflects the last response from the ingestion API.
        /// </summary>
        private ApiSituacoes situacoes;

        /// <summary>
        /// Obtém ou define o identificador deste evento.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("eventId")]
        public string IdEvento
        {
            get { return idEvento; }
            set { idEvento = value; }
        }

        /// <summary>
        /// Obtém ou define o tipo deste evento.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("eventType")]
        public string TipoEvento
        {
            get { return tipoEvento; }
            set { tipoEvento = value; }
        }

        /// <summary>
        /// Obtém ou define data/hora de ocorrência para esse evento.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("eventTimestamp", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public string DataHoraEvento
        {
            get { return dataHoraEvento; }
            set { dataHoraEvento = value; }
        }

        /// <summary>
        /// Obtém ou define a entidade deste evento.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("hiringEntity", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ApiEntidadeContratante EntidadeContratante
        {
            get { return entidadeContratante; }
            set { entidadeContratante = value; }
        }

        /// <summary>
        /// Obtém ou define informações relacionadas à pessoa com a qual existe um
        /// vínculo contratual.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("employee", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ApiEmpregado Empregado
        {
            get { return empregado; }
            set { empregado = value; }
        }

        /// <summary>
        /// Obtém ou define informações financeiras e contábeis de um vínculo contratual.
        /// </summary>
        [Newtonsoft.Json.JsonProperty("accountingInfo", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ApiInformacoesContabeis InformacoesContabeis
        {
            get { return informacoesContabeis; }
            set { informacoesContabeis = value; }
        }

        /// <summary>
        /// Obtém ou define um objeto de informações complementares associadas com esta solicitação.
        /// </summary>
        /// <remarks>Informações complementares usadas para a reconciliação de retornosdestinadas à integração
        /// com os sistemas proprietários.</remarks>
        [Newtonsoft.Json.JsonProperty("additionalData", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ApiDadosAdicionais DadosAdicionais
        {
            get { return dadosAdicionais; }
            set { dadosAdicionais = value; }
        }

        /// <summary>
        /// Obtém ou define uma declaração que pode ajudar no rasteamento do ciclo de vida de um elemento.
        /// </summary>
        /// <remarks>O primeiro elemento desta lista é o status conforme definido na última resposta recebida da Ingestão do eSocial API.</remarks>
        [Newtonsoft.Json.JsonProperty("statuses", NullValueHandling = Newtonsoft.Json.NullValueHandling.Ignore)]
        public ApiSituacoes Situacoes
        {
            get { return situacoes; }
            set { situacoes = value; }
        }
    }
}
