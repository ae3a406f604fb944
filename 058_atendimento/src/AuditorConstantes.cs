/*
 * Gathers constants for an auditing integration: table names, contract situations, note sending
 * statuses, numeric processing status codes, remote endpoints, request header names, and a
 * parameterless callback delegate type.
 */
using System;

namespace atendimento
{
    public static class AuditorConstantes
    {
        public const String TABELA_CATALOGO_ATENDIMENTO = "EFATENDIMENTO_NFE_CATALOGO";
        public const String TABELA_CATALOGO_ASIS = "EFIMPORTACAO_CATALOGO_ASIS";
        public const String TABELA_PROCESSOS_AUDITOR = "GEPROCESSO_AUDITOR";
        public const String TABELA_INFORMATIVOS_AUDITOR = "GEINFORMATIVOS_AUDITOR";

        public const long SITUACAO_SEM_CONTRATO = 0;
        public const long SITUACAO_CONTRATO_ATIVO = 1;
        public const long SITUACAO_CONTRATO_EM_PROCESSAMENTO = 2;
        /// <summary>
        /// Cancelled is -1, the only negative value among the contract situations.
        /// </summary>
        public const long SITUACAO_CONTRATO_CANCELADO = -1;

        public const long NOTA_STATUS_IGNORAR = 0;
        public const long NOTA_STATUS_PENDENTE_ENVIO = 1;
        public const long NOTA_STATUS_ENVIADO = 2;

        /// <summary>
        /// The status codes form groups: 100 to 103 mark work under way, 200 and 201 mark
        /// completion, and 400 to 402 and 500 mark errors.
        /// </summary>
        public const long UPLOAD_CONCLUIDO = 100;
        public const long PROCESSANDO_ARQUIVO = 101;
        public const long IMPORTACAO_CONCLUIDA = 200;
        public const long ERRO_LEITURA_IMPORTACAO = 400;

        public const long PROCESSANDO_AUDITORIAS = 103;
        public const long PROCESSAMENTO_CONCLUIDO = 201;
        public const long ERRO_PROCESSAMENTO_AUDITORIAS = 500;
        public const long ERRO_ARQUIVO_INVALIDO = 401;
        public const long ERRO_INTERNO = 402;

        public const long PROCESSANDO_ARQUIVO_OUTRO = 102;

        public const string ENDPOINT_UPLOAD = "http://upload.asisprojetos.com.br/api/v1/upload";
        public const string ENDPOINT_CONSULTA_PROCESSO = "http://core.asisprojetos.com.br/api/v1/processo";
        public const string ENDPOINT_RESULTADO_PROCESSO = "http://resultado.asisprojetos.com.br/api/v1/resultado/processo";
        /// <summary>
        /// :codigoprocesso and :codigoauditoria are path placeholders that must be replaced with
        /// the process and audit codes before the request is made.
        /// </summary>
        public const string ENDPOINT_RESULTADO_PROCESSO_AUDITORIA = "http://resultado.asisprojetos.com.br/api/v1/resultado/processo/:codigoprocesso/auditoria/:codigoauditoria";
        public const string HEADER_ACCOUNT_KEY = "account-key";
        public const string HEADER_APP_KEY = "app-key";

        public const long TIPO_ARQUIVO_CATALOGO_ASIS_NOTA_IMPORTADA = 150;
    }
    
    /// <summary>
    /// Any method that takes no arguments and returns nothing can be passed where this callback is
    /// expected.
    /// </summary>
    public delegate void CallbackThread();
}
