using Newtonsoft.Json;
using System;

namespace 꽒
{
    /// <summary>
    /// Representa o corpo do objeto obtido por prefixo
    /// </summary>
    public class CorpoRecurso
    {
        /// <summary>
        /// Repositório
        /// </summary>
        private Guid id;

        /// <summary>
        /// Repositório
        /// </summary>
        private Guid idCliente;

        /// <summary>
        /// Repositório
        /// </summary>
        private string origem;

        /// <summary>
        /// Repositório
        /// </summary>
        private string tipoIdentificacao;

        /// <summary>
        /// Repositório
        /// </summary>
        private string numeroIdentificacao;

        /// <summary>
        /// Repositório
        /// </summary>
        private string codigo;

        /// <summary>
        /// Repositório
        /// </summary>
        private string nome;

        /// <summary>
        /// Repositório
        /// </summary>
        private DateTime dataUltimaAtualizacao;


        /// <summary>
        /// Id de recurso.
        /// </summary>
        [JsonProperty("id")]
        public Guid Id
        {
            // Guid.Empty when "id" is missing. A non-GUID string or a JSON null fails
            // deserialization, since Guid is not nullable.
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }


        /// <summary>
        /// Id do cliente.
        /// </summary>
        [JsonProperty("clientId")]
        public Guid IdCliente
        {
            // Guid.Empty when "clientId" is missing. A non-GUID string or a JSON null fails
            // deserialization.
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
        /// Identificação externa.
        /// Pode ser buscada para verificar se já existe um recurso criado.
        /// O valor é determinado pelo fornecedor do serviço.
        /// </summary>
        [JsonProperty("source")]
        public string Origem
        {
            get
            {
                return this.origem;
            }
            set
            {
                this.origem = value;
            }
        }


        /// <summary>
        /// Tipo de identificação.
        /// </summary>
        [JsonProperty("identificationType")]
        public string TipoIdentificacao
        {
            // Free text. Nothing here checks it against NumeroIdentificacao.
            get
            {
                return this.tipoIdentificacao;
            }
            set
            {
                this.tipoIdentificacao = value;
            }
        }


        /// <summary>
        /// Número de identificação dependendo do tipo.
        /// </summary>
        [JsonProperty("identificationNumber")]
        public string NumeroIdentificacao
        {
            // Kept as a string, so leading zeros and punctuation in the number survive.
            get
            {
                return this.numeroIdentificacao;
            }
            set
            {
                this.numeroIdentificacao = value;
            }
        }


        /// <summary>
        /// Código do recurso.
        /// </summary>
        [JsonProperty("code")]
        public string Codigo
        {
            get
            {
                return this.codigo;
            }
            set
            {
                this.codigo = value;
            }
        }

        /// <summary>
        /// Nome do recurso.
        /// </summary>
        [JsonProperty("name")]
        public string Nome
        {
            get
            {
                return this.nome;
            }
            set
            {
                this.nome = value;
            }
        }

        /// <summary>
        /// Última atualização do recurso.
        /// </summary>
        [JsonProperty("latestDate")]
        public DateTime DataUltimaAtualizacao
        {
            // DateTime.MinValue when "latestDate" is missing. A JSON null fails deserialization,
            // because DateTime is not nullable.
            get
            {
                return this.dataUltimaAtualizacao;
            }
            set
            {
                this.dataUltimaAtualizacao = value;
            }
        }
    }
}
