using Newtonsoft.Json;
using System;

namespace EFIntegration.PGSQL.Chatbot
{
    //Criada em 16/06/2021
    /// <summary>
    /// Classe que representa uma ação do gerador do chatbot
    /// </summary>
    public class AcaoDTO
    {
        #region PROPRIEDADES
        //16/06/2021
        /// <summary>
        /// Código da ação
        /// </summary>
        public int Codigo { get; set; }

        //16/06/2021
        /// <summary>
        /// Identificador do sistema geo-contábil.
        /// </summary>
        [JsonProperty("id")]
        public string GuidOnvio { get; set; }

        //16/06/2021
        /// <summary>
        /// Código da ação do sistema externo
        /// </summary>
        [JsonProperty("externalId")]
        public string GuidExterno { get; set; }

        //16/06/2021
        /// <summary>
        /// Identificador do escritório solicitante do serviço.
        /// </summary>
        [JsonProperty("companyId")]
        public string GuidOnvioEscritorio { get; set; }

        //16/06/2021
        /// <summary>
        /// Identificador da empresa.
        /// </summary>
        [JsonProperty("clientId")]
        public string GuidOnvioEmpresa { get; set; }

        //16/06/2021
        /// <summary>
        /// Identificador do contato no Sistema Geo-Contábil.
        /// </summary>
        [JsonProperty("requestedByClientUserContactId")]
        public string GuidContato { get; set; }

        //16/06/2021
        /// <summary>
        /// Código externo (do sistema Cliente) do contato que originou a ação do Chatbot
        /// </summary>
        [JsonProperty("requestedByClientUserContact")]
        public object DadosContato { get; set; }

        //16/06/2021
        /// <summary>
        /// Identificador do Relatório no sistema Chatbot (IdWork do Sistema Chatbot)
        /// </summary>
        [JsonProperty("workId")]
        public string GuidRelatorio { get; set; }

        //16/06/2021
        /// <summary>
        /// Código do Relatório (enumerador no Chatbot) 
        /// </summary>
        public int? CodigoRelatorio { get; set; }

        //16/06/2021
        /// <summary>
        /// Tempo Limite para Execução (em minutos)
        /// </summary>
        public int TempoLimiteExecucao { get; set; }

        //16/06/2021
        /// <summary>
        /// Situação atual do relatório.<br/>
        /// ErroSemMotivo = -2,<br/>
        /// Erro = -1,<br/>
        /// Pendente = 0,<br/>
        /// EmProcessamento = 1,<br/>
        /// Concluido = 2,
        /// </summary>
        public SituacaoProcessamento Situacao { get; set; }

        //16/06/2021
        /// <summary>
        /// Depende do Processamento de um escritório para ser realizado (0-Não há depêndencia/ 1-Depêndencia)
        /// </summary>
        public int DependeEscritorio { get; set; }

        //16/06/2021
        /// <summary>
        /// Parâmetros do relatório
        /// </summary>
        [JsonProperty("workload")]
        public object Parametros { get; set; }

        //16/06/2021
        /// <summary>
        /// Data e hora da solicitação no sistema externo
        /// </summary>
        [JsonProperty("externalCreateDate")]
        public DateTime DataHoraSolicitacaoExterna { get; set; }

        //16/06/2021
        /// <summary>
        /// Data e hora da geração da ação no sistema Onvio
        /// </summary>
        [JsonProperty("createDate")]
        public DateTime DataHoraSolicitacaoOnvio { get; set; }

        //16/06/2021
        /// <summary>
        /// Data e hora em que a ação chegou no Geração do Chatbot Contábil
        /// </summary>
        public DateTime DataHoraSolicitacaoContabil { get; set; }

        //16/06/2021
        /// <summary>
        /// Data e hora de quando a ação iniciou seu processamento no Gerador do Chatbot
        /// </summary>
        public DateTime? DataHoraInicioProcessamento { get; set; }

        //16/06/2021
        /// <summary>
        /// Data e hora de quando o processamento da ação terminou no Gerador do Chatbot
        /// </summary>
        public DateTime? DataHoraFimProcessamento { get; set; }

        //16/06/2021
        /// <summary>
        /// Conexão utilizada em maiúsculo
        /// </summary>
        public string Conexao { get; set; }
        #endregion
    }
}
