/*
 * Gathers the fixed values used when exchanging files and company data with an external audit
 * service: table and view names, numeric situation codes per table, endpoint templates,
 * authentication header names and user-facing messages. Codes are long, so they compare directly
 * with long columns and an int widens to them. Several messages are composite-format templates
 * with numbered placeholders. Others end with a colon and a space so an address can be appended.
 */
namespace atendimento.Compartilhados
{
    public static class AsisApiResponseConstants
    {
        // Tabelas
        public const string TabelaCatalogoNfe = "EFATENDIMENTO_NFE_CATALOGO";
        public const string ViewImportacaoCatalogoAsis = "VW_EFIMPORTACAO_CATALOGO_ASIS";
        public const string TabelaProcessoAuditor = "GEPROCESSO_AUDITOR";
        public const string TabelaInformativosAuditor = "GEINFORMATIVOS_AUDITOR";
        public const string TabelaDadosAuditor = "GEDADOS_AUDITOR";
        public const string TabelaCargaInicialEmpresaCatalogo = "GEAUDITOR_CARGA_INICIAL_EMPRESA_CATALOGO";
        //Situacoes GEPROCESSO_AUDITOR
        public const long SituacaoProcessoAuditor0 = 0;
        public const long SituacaoProcessoAuditor1 = 1;
        //Situacoes GEAUDITOR_CARGA_INICIAL_EMPRESA_CATALOGO
        public const long SituacaoCargaInicial0 = 0;
        public const long SituacaoCargaInicial1 = 1;
        public const long SituacaoCargaInicial2 = 2;
        /// <summary>
        /// The only negative code here, so store it in a signed column; it is declared between
        /// codes 2 and 3, so declaration order is not numeric order.
        /// </summary>
        public const long SituacaoCargaInicialNegativa = -1;
        public const long SituacaoCargaInicial3 = 3;
        //Situacoes EFATENDIMENTO_NFE_CATALOGO
        public const long SituacaoCatalogo0 = 0;
        public const long SituacaoCatalogo1 = 1;
        public const long SituacaoCatalogo2 = 2;
        public const long SituacaoCatalogo7 = 7;
        //Situacoes VW_EFIMPORTACAO_CATALOGO_ASIS
        public const long SituacaoImportacaoCatalogo2 = 2;
        public const long SituacaoImportacaoCatalogo3 = 3;
        //Situacoes GEDADOS_AUDITOR
        public const long StatusDadosAuditor100 = 100;
        public const long StatusDadosAuditor101 = 101;
        public const long StatusDadosAuditor200 = 200;
        public const long StatusDadosAuditor400 = 400;
        public const long StatusDadosAuditor103 = 103;
        public const long StatusDadosAuditor201 = 201;
        public const long StatusDadosAuditor500 = 500;
        public const long StatusDadosAuditor401 = 401;
        public const long StatusDadosAuditor402 = 402;
        public const long StatusDadosAuditor102 = 102;
        // Api Endpoints
        public const string UrlUploadXml = @"https://xml.asisprojetos.com.br/api/v1/upload";
        public const string UrlProcesso = @"https://corewebapi.asisprojetos.com.br/api/v1/processo";
        public const string UrlResultadoProcesso = @"https://resultadowebapi.asisprojetos.com.br/api/v1/resultado/processo";
        public const string UrlResultadoAuditoria = @"https://resultadowebapi.asisprojetos.com.br/api/v1/resultado/processo/:codigoprocesso/auditoria/:codigoauditoria";
        public const string UrlEmpresa = @"https://corewebapi.asisprojetos.com.br/api/v1/empresa";
        public const string UrlBuscaEmpresa = @"https://corewebapi.asisprojetos.com.br/api/v1/empresa/busca?filtro=:cnpj";
        public const string UrlEmpresaIdentificador = @"https://corewebapi.asisprojetos.com.br/api/v1/empresa/:identificador";
        // Auth
        public const string HeaderAccountKey = "account-key";
        public const string HeaderAppKey = "app-key";
        // Faltando
        public const long StatusFaltando = 150;

        //GEDADOS_AUDITOR.MENSAGEM_RETORNO
        public const string MensagemArquivoNaoIdentificado = "Arquivo não identificado";
        /// <summary>
        /// Each of these three ends with a colon and a space, so the caller concatenates the
        /// endpoint: MensagemTempoExcedido plus an address yields one sentence that ends with that
        /// address.
        /// </summary>
        public const string MensagemFalhaComunicacao = "Não foi possível realizar a comunicação com o endereço: ";
        public const string MensagemServidorIndisponivel = "Servidor indisponível, não foi possível realizar a comunicação com o endereço: ";
        public const string MensagemTempoExcedido = "Tempo excedido ao realizar a comunicação com o endereço: ";

        /// <summary>
        /// Composite-format templates for string.Format: {0} takes the file key and {1} the
        /// company, and the first also uses {2} for the catalog sequence. Passing fewer arguments
        /// than there are placeholders throws FormatException.
        /// </summary>
        public const string MensagemArquivoNaoIdentificadoDetalhe = "Não foi possível identificar o arquivo da chave \"{0}\", Empresa \"{1}\" e sequencial do catalogo \"{2}\".";
        public const string MensagemAuditorNaoAtivado = "O Auditor Fiscal não está ativado em seu contrato. Arquivo com chave \"{0}\" e Empresa \"{1}\".";

        // Erros generico
        public const string MensagemManutencao = "Os servidores do Kolossus Auditor estão temporariamente indisponíveis para manutenção.";

        // Erros Cadastro Empresa Mensagens
        public const string MensagemCadastroErro400 = "Não foi possível realizar o cadastro da empresa no endereço: \"{0}\" devido ao erro 400. Verifique os dados e tente novamente mais tarde.";
        public const string MensagemCadastroErro401 = "Não foi possível realizar o cadastro da empresa no endereço: \"{0}\" devido ao erro 401. Verifique as credenciais de acesso e tente novamente mais tarde.";
        public const string MensagemCadastroErro403 = "Não foi possível realizar o cadastro da empresa no endereço: \"{0}\" devido ao erro 403. Verifique as permissões de acesso e tente novamente mais tarde.";
        public const string MensagemCadastroErro404 = "Não foi possível realizar o cadastro da empresa no endereço: \"{0}\" devido ao erro 404. O recurso solicitado não foi encontrado. Tente novamente mais tarde.";
        public const string MensagemCadastroErro412 = "Não foi possível realizar o cadastro da empresa no endereço: \"{0}\" devido ao erro 412. Verifique se todos os campos obrigatórios foram preenchidos corretamente.";
        public const string MensagemCadastroErro500 = "Servidor indisponível, não foi possível realizar o cadastro da empresa no endereço: \"{0}\" devido ao erro 500. Tente novamente mais tarde.";
        public const string MensagemCadastroErro502 = "Não foi possível realizar o cadastro da empresa no endereço: \"{0}\" devido ao erro 502. O servidor está temporariamente indisponível. Tente novamente mais tarde.";
        public const string MensagemCadastroErro503 = "Servidor indisponível, não foi possível realizar o cadastro da empresa no endereço: \"{0}\" devido ao erro 503. Tente novamente mais tarde.";
        public const string MensagemCadastroErro504 = "Tempo excedido ao realizar o cadastro da empresa no endereço: \"{0}\" devido ao erro 504. Tente novamente mais tarde.";
        /// <summary>
        /// Same text as MensagemManutencao, but they are separate constants, so editing one leaves
        /// the other unchanged.
        /// </summary>
        public const string MensagemCadastroManutencao = "Os servidores do Kolossus Auditor estão temporariamente indisponíveis para manutenção.";
    }
}
