/*
 * Holds the fixed codes and strings an eSocial integration works with: send and query endpoints
 * for two environments, request kinds, batch and event statuses, service response codes, event
 * codes and groups, certificate kinds and XML signature algorithm identifiers. Everything sits on
 * one static class and is read without an instance. Every member is a compile-time const except
 * CAMINHO_SALVAR_XML, which is a writable static field.
 */
namespace atendimento
{
    /// <summary>
    /// The class is static, so it can't be instantiated or inherited. Public const values are
    /// copied into each calling assembly at compile time, so changing a value here means rebuilding
    /// every project that reads it.
    /// </summary>
    public static class ESocialConstantes
    {
        #region URLs

        /// <summary>
        /// Sending and querying use separate endpoints in each environment, so picking one of the
        /// four URLs takes two choices: the environment and the kind of request.
        /// </summary>
        public const string URL_ENVIO_AMBIENTE_RESTRITO = "https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc";
        public const string URL_CONSULTA_AMBIENTE_RESTRITO = "https://webservices.producaorestrita.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc";

        public const string URL_ENVIO_AMBIENTE_OFICIAL = "https://webservices.envio.esocial.gov.br/servicos/empregador/enviarloteeventos/WsEnviarLoteEventos.svc";
        /// <summary>
        /// Unlike the restricted pair, whose two URLs share one host name, the official send and
        /// query endpoints are on different hosts. Code that builds URLs from a shared host would
        /// break here.
        /// </summary>
        public const string URL_CONSULTA_AMBIENTE_OFICIAL  = "https://webservices.consulta.esocial.gov.br/servicos/empregador/consultarloteeventos/WsConsultarLoteEventos.svc";

        public const int CODIGO_TABELA_ESOCIAL_AMBIENTE_RESTRITO = 74;
        public const int CODIGO_TABELA_ESOCIAL_AMBIENTE_OFICIAL = 75;

        #endregion
        #region Requisições

        public const int REQUISICAO_ENVIO_LOTE = 1;
        public const int REQUISICAO_CONSULTA_LOTE = 2;

        #endregion
        #region Status lote

        /// <summary>
        /// These are plain ints that repeat across groups. For example, 1 is a batch status here
        /// but also REQUISICAO_ENVIO_LOTE, TIPO_OCORRENCIA_LOTE_ENVIO and WEB_SERVICE_RESTRITO. A
        /// stored number only has meaning together with the field it came from, and the compiler
        /// can't catch a constant from the wrong group.
        /// </summary>
        public const int STATUS_LOTE_AGUARDANDO_ENVIO = 1;
        public const int STATUS_LOTE_ENVIADO = 2;
        public const int STATUS_LOTE_AGUARDANDO_AJUSTE = 3;
        public const int STATUS_LOTE_CONCLUIDO = 4;
        public const int STATUS_LOTE_AGUARDANDO_A3 = 5;
        public const int STATUS_LOTE_AGUARDANDO_ENVIO_MULTIPLOS_VINCULOS = 6;
        public const int STATUS_LOTE_ERRO_LOTE = 8;
        public const int STATUS_LOTE_ERRO_XSD = 9;

        #endregion
        #region Tipos de respostas

        /// <summary>
        /// Two codes, 201 and 202, both name a success. A test that compares a response only with
        /// RESPOSTA_SUCESSO treats a success with warnings as some other outcome.
        /// </summary>
        public const int RESPOSTA_SUCESSO = 201;
        public const int RESPOSTA_SUCESSO_COM_ADVERTENCIA = 202;
        public const int RESPOSTA_AGUARDANDO_PROCESSAMENTO = 101;
        public const int RESPOSTA_ERRO_SERVIDOR_ESOCIAL = 301;
        public const int RESPOSTA_CONTEUDO_EVENTO_INVALIDO = 401;
        public const int RESPOSTA_EMPREGADOR_REMOVIDO_COM_SUCESSO = 1012;
        public const int RESPOSTA_OCORRENCIA_EVENTO_DUPLICADO_BASE_AMBIENTE_NACIONAL_SEM_RECIBO = 537;
        public const int RESPOSTA_OCORRENCIA_EVENTO_DUPLICADO_BASE_AMBIENTE_NACIONAL_COM_RECIBO = 543;
        #endregion
        #region Tipos de ocorrências

        public const int TIPO_OCORRENCIA_LOTE_ENVIO = 1;
        public const int TIPO_OCORRENCIA_LOTE_CONSULTA = 2;

        #endregion
        #region Tipo de envio da dados dos eventos

        public const int TIPO_ENVIO_DADOS_EVENTOS_INCLUSAO = 1;
        public const int TIPO_ENVIO_DADOS_EVENTOS_ALTERACAO = 2;
        public const int TIPO_ENVIO_DADOS_EVENTOS_EXCLUSAO = 3;
        public const int TIPO_ENVIO_DADOS_EVENTOS_RETIFICACAO = 4;

        #endregion
        #region Status ESocial dados eventos

        /// <summary>
        /// Invalidated is 0, which is also the default value of an unassigned int field. An event
        /// status that was never set therefore reads the same as
        /// STATUS_ESOCIAL_DADOS_EVENTOS_INVALIDADO.
        /// </summary>
        public const int STATUS_ESOCIAL_DADOS_EVENTOS_INVALIDADO = 0;
        public const int STATUS_ESOCIAL_DADOS_EVENTOS_VALIDADO = 1;
        public const int STATUS_ESOCIAL_TABELA_DADOS_INVALIDADO = 2;
        public const int STATUS_ESOCIAL_TABELA_DADOS_VALIDADO = 3;
        public const int STATUS_ESOCIAL_TABELA_DADOS_ERRO_ESTRUTURA = 4;
        public const int STATUS_ESOCIAL_TABELA_DADOS_EXCLUSAO_INVALIDADO = 7;
        public const int STATUS_ESOCIAL_TABELA_DADOS_EXCLUSAO_ERRO_ESTRUTURA = 8;
        public const int STATUS_ESOCIAL_TABELA_DADOS_INCLUSAO_DUPLICADA = 11;

        #endregion
        #region Tipos de exceções

        /// <summary>
        /// No-exception is 0 and the request-error code is negative, so neither can match any of
        /// the positive codes in the other groups.
        /// </summary>
        public const int SEM_EXCECAO = 0;
        public const int EXCECAO_ERRO_REQUISICAO = -1;

        #endregion
        #region Tipos de webservice

        public const int WEB_SERVICE_RESTRITO = 1;
        public const int WEB_SERVICE_OFICIAL = 2;
        #endregion;

        #region TiposCertificado

        public const int TIPO_CERTIFICADO_A1 = 1;
        public const int TIPO_CERTIFICADO_A3 = 2;
        #endregion;

        #region Assinatura
        /// <summary>
        /// These W3C identifiers fix the XML signature as inclusive canonical XML, SHA-256 digests
        /// and RSA with SHA-256. The strings are compared as exact identifiers, so a change to any
        /// character names a different algorithm.
        /// </summary>
        public const string ASSINATURA_CANONICALIZATION_METHOD = "http://www.w3.org/TR/2001/REC-xml-c14n-20010315";
        public const string ASSINATURA_DIGEST_METHOD = "http://www.w3.org/2001/04/xmlenc#sha256";
        public const string ASSINATURA_SIGNATURE_METHOD = "http://www.w3.org/2001/04/xmldsig-more#rsa-sha256";
        /// <summary>
        /// The element to sign is picked by this local name alone, with no namespace given.
        /// </summary>
        public const string ASSINATURA_TAG_NAME = "eSocial";
        #endregion

        #region 
        public const int CODIGO_EVENTO_ESOCIAL_EMPREGADOR = 1000;
        public const int CODIGO_EVENTO_ESOCIAL_ESTABELECIMENTOS = 1005;
        public const int CODIGO_EVENTO_ESOCIAL_RUBRICAS = 1010;
        public const int CODIGO_EVENTO_ESOCIAL_LOTACAO_TRIBUTARIA = 1020;
        public const int CODIGO_EVENTO_ESOCIAL_CARGO = 1030;
        public const int CODIGO_EVENTO_ESOCIAL_FUNCAO = 1040;
        public const int CODIGO_EVENTO_ESOCIAL_HORARIO = 1050;
        public const int CODIGO_EVENTO_ESOCIAL_AMBIENTES_TRABALHO = 1060;
        public const int CODIGO_EVENTO_ESOCIAL_PROCESSOS = 1070;
        public const int CODIGO_EVENTO_ESOCIAL_REMUNERACAO_1200 = 1200;
        public const int CODIGO_EVENTO_ESOCIAL_PAGAMENTOS_1210 = 1210;
        public const int CODIGO_EVENTO_ESOCIAL_ADMISSAO_2190 = 2190;
        /// <summary>
        /// Three constants carry ADMISSAO in their names (2190, 2200 and 2300), so a check for an
        /// admission event has to choose among them by number.
        /// </summary>
        public const int CODIGO_EVENTO_ESOCIAL_ADMISSAO_2200 = 2200;
        public const int CODIGO_EVENTO_ESOCIAL_ALTERACAO_CADASTRAL_2205 = 2205;
        public const int CODIGO_EVENTO_ESOCIAL_ALTERACAO_CONTRATO_2206 = 2206;
        public const int CODIGO_EVENTO_ESOCIAL_AFASTAMENTOS_2230 = 2230;
        public const int CODIGO_EVENTO_ESOCIAL_AVISO_PREVIO_2250 = 2250;
        public const int CODIGO_EVENTO_ESOCIAL_REINTEGRACAO_2298 = 2298;
        public const int CODIGO_EVENTO_ESOCIAL_RESCISAO_COM_VINCULO_2299 = 2299;
        public const int CODIGO_EVENTO_ESOCIAL_RESCISAO_SEM_VINCULO_2399 = 2399;
        public const int CODIGO_EVENTO_ESOCIAL_ADMISSAO_2300 = 2300;
        public const int CODIGO_EVENTO_ESOCIAL_ALTERACAO_CONTRATO_2306 = 2306;
        public const int CODIGO_EVENTO_EXCLUSAO_3000 = 3000;
        #endregion
        #region Grupo de eventos do E-Social
        public const int GRUPO_EVENTO_INICIAIS_TABELA = 1;
        public const int GRUPO_EVENTO_NAO_PERIODICOS = 2;
        public const int GRUPO_EVENTO_PERIODICOS = 3;
        #endregion
        #region Status fila contabil
        public const int STATUS_FILA_CONTABIL_PENDENTE = 1;
        public const int STATUS_FILA_CONTABIL_CONCLUIDO = 3;
        #endregion

        #region Tipos de Configuração do eSocial
        public const int TIPO_CENTRALIZACAO_CENTRALIZADA = 1;
        public const int TIPO_CENTRALIZACAO_CENTRALIZADORA = 2;
        #endregion

        #region Tipos Salvar XML WebService eSocial
        public const int TIPO_SALVAR_XML_ENVIO = 1;
        public const int TIPO_SALVAR_XML_RETORNO = 2;
        /// <summary>
        /// This is the only static field here that is not const. Code can assign it at runtime, and
        /// the new value is seen throughout the process instead of being fixed when callers are
        /// compiled.
        /// </summary>
        public static string CAMINHO_SALVAR_XML = "";
        #endregion

        #region TiposAtualizarTabelaDataInicioFim
        public const int TIPO_ATUALIZACAO_TABELA_DATA_INICIO_FIM_NAO_INFORMADA = 0;
        public const int TIPO_ATUALIZACAO_TABELA_DATA_INICIO_FIM_INICIAL = 1;
        public const int TIPO_ATUALIZACAO_TABELA_DATA_INICIO_FIM_FINAL = 2;
        /// <summary>
        /// Both is 3, which equals INICIAL (1) plus FINAL (2).
        /// </summary>
        public const int TIPO_ATUALIZACAO_TABELA_DATA_INICIO_FIM_AMBOS = 3;
        #endregion

        #region StatusDadosEventosValidadosManualmente
        /// <summary>
        /// The error status is negative, outside the positive values used for pending and
        /// concluded.
        /// </summary>
        public const int STATUS_DADOS_EVENTOS_VALIDADOS_MANUALMENTE_ERRO = -1;

        public const int STATUS_DADOS_EVENTOS_VALIDADOS_MANUALMENTE_PENDENTE = 1;
        public const int STATUS_DADOS_EVENTOS_VALIDADOS_MANUALMENTE_CONCLUIDO = 2;
        #endregion

        #region TiposValidacaoDadosEventosPorTela

        public const int TIPO_VALIDACAO_DADOS_EVENTOS_SISTEMA = 1;
        public const int TIPO_VALIDACAO_DADOS_EVENTOS_MANUAL = 2;
        public const int TIPO_VALIDACAO_DADOS_EVENTOS_IMPORTACAO = 4;
        #endregion
    }
}
