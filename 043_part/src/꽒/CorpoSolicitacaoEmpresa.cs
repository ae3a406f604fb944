using Newtonsoft.Json;
using System;

namespace 꽒
{
    /// <summary>
    /// Corpo da solicitação da empresa.
    /// </summary>
    public class CorpoSolicitacaoEmpresa
    {
        /// <summary>
        /// Repositório
        /// </summary>
        private Guid idEmpresa;

        /// <summary>
        /// Repositório
        /// </summary>
        private Guid idCliente;

        /// <summary>
        /// Repositório
        /// </summary>
        private DateTime dataSolicitacao;

        /// <summary>
        /// Identificador da empresa.
        /// </summary>
        [JsonProperty("companyId")]
        public Guid IdEmpresa
        {
            // Guid.Empty is written when no company id was assigned.
            get
            {
                return this.idEmpresa;
            }
            set
            {
                this.idEmpresa = value;
            }
        }

        /// <summary>
        /// Identificador do cliente.
        /// </summary>
        [JsonProperty("clientId")]
        public Guid IdCliente
        {
            // Guid.Empty is written when no client id was assigned.
            get
            {
                return this.idCliente;
            }
            set
            {
                this.idCliente = value;
            }
        }

        /// <summary>
        /// Data da solicitação.
        /// </summary>
        [JsonProperty("requestDate")]
        public DateTime DataSolicitacao
        {
            // DateTime.MinValue is written when no date was assigned, and a JSON null fails
            // deserialization.
            get
            {
                return this.dataSolicitacao;
            }
            set
            {
                this.dataSolicitacao = value;
            }
        }
    }
}
