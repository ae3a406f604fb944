using System;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel.DataAnnotations.Schema;

namespace EFIntegration.PGSQL.Chatbot
{
    /// <summary>
    /// Classe que cria uma tabela não versionada
    /// </summary>
    [Table("gechatbot_acoes", Schema = "public")]
    public class Acao
    {
        #region PROPRIEDADES

        //16/06/2021
        /// <summary>
        /// Código da ação
        /// </summary>
        [Key]
        [Column("codigo")]
        public int Codigo { get; set; }

        //16/06/2021
        /// <summary>
        /// Identificador do sistema geo-contábil.
        /// </summary>
        [Column("guid_onvio")]
        public Guid GuidOnvio { get; set; }

        //16/06/2021
        /// <summary>
        /// Código da ação do sistema externo
        /// </summary>
        [Column("guid_externo")]
        public Guid GuidExterno { get; set; }

        //16/06/2021
        /// <summary>
        /// Identificador do escritório solicitante do serviço.
        /// </summary>
        [Column("guid_onvio_escritorio")]
        public Guid GuidOnvioEscritorio { get; set; }

        //16/06/2021
        /// <summary>
        /// Identificador da empresa.
        /// </summary>
        [Column("guid_onvio_empresa")]
        public Guid GuidOnvioEmpresa { get; set; }

        //16/06/2021
        /// <summary>
        /// Identificador do contato no Sistema Geo-Contábil.
        /// </summary>
        [Column("guid_contato")]
        public Guid GuidContato { get; set; }

        //16/06/2021
        /// <summary>
        /// Código externo (do sistema Cliente) do contato que originou a ação do Chatbot
        /// </summary>
        [Column("dados_contato")]
        public string DadosContato { get; set; }

        //16/06/2021
        /// <summary>
        /// Identificador do Relatório no sistema Chatbot (IdWork do Sistema Chatbot)
        /// </summary>
        [Column("guid_relatorio")]
        public Guid GuidRelatorio { get; set; }

        //16/06/2021
        /// <summary>
        /// Código do Relatório (enumerador no Chatbot) 
        /// </summary>
        [Column("codigo_relatorio")]
        public int? CodigoRelatorio { get; set; }

        //16/06/2021
        /// <summary>
        /// Tempo Limite para Execução (em minutos)
        /// </summary>
        [Column("tempo_limite_execucao")]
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
        [Column("situacao")]
        public SituacaoProcessamento Situacao { get; set; }

        //16/06/2021
        /// <summary>
        /// Depende do Processamento de um escritório para ser realizado (0-Não há depêndencia/ 1-Depêndencia)
        /// </summary>
        [Column("depende_escritorio")]
        public int DependeEscritorio { get; set; }

        //16/06/2021
        /// <summary>
        /// Parâmetros do relatório
        /// </summary>
        [Column("parametros")]
        public string Parametros { get; set; }

        //16/06/2021
        /// <summary>
        /// Data e hora da solicitação no sistema externo
        /// </summary>
        [Column("data_hora_solicitacao_externa")]
        public DateTime DataHoraSolicitacaoExterna { get; set; }

        //16/06/2021
        /// <summary>
        /// Data e hora da geração da ação no sistema Onvio
        /// </summary>
        [Column("data_hora_solicitacao_onvio")]
        public DateTime DataHoraSolicitacaoOnvio { get; set; }

        //16/06/2021
        /// <summary>
        /// Data e hora em que a ação chegou no Geração do Chatbot Contábil
        /// </summary>
        [Column("data_hora_solicitacao_contabil")]
        public DateTime DataHoraSolicitacaoContabil { get; set; }

        //16/06/2021
        /// <summary>
        /// Data e hora de quando a ação iniciou seu processamento no Gerador do Chatbot
        /// </summary>
        [Column("data_hora_inicio_processamento")]
        public DateTime? DataHoraInicioProcessamento { get; set; }

        //16/06/2021
        /// <summary>
        /// Data e hora de quando o processamento da ação terminou no Gerador do Chatbot
        /// </summary>
        [Column("data_hora_fim_processamento")]
        public DateTime? DataHoraFimProcessamento { get; set; }

        //16/06/2021
        /// <summary>
        /// Conexão utilizada em maiúsculo
        /// </summary>
        [Column("conexao")]
        public string Conexao { get; set; }
        #endregion
    }
}
