
namespace atendimento
{
    /// <summary>
    /// Shared codes. The values are matched by the database and by other callers, so changing one
    /// changes behaviour elsewhere.
    /// </summary>
    public static class Constantes
    {
        /* erros retornando http codes */
        public const int IGNORAR_ACAO = -8;
        public const int ABORTAR_REQUISICAO_SEM_AVISO = -7;
        public const int MONTAXML_FALTA_CAMPOS_OBRIGATORIOS = -6;
        public const long REGISTRO_INEXISTENTE = -5;
        public const long ABORTAR_INTEGRA_CONCLUSAO_ACOES = -4;
        public const long ABORTAR_REQUISICAO_NAO_VERIFICA_TENTATIVAS = -3;
        public const long ABORTAR_REQUISICAO = -2;
        /// <summary>
        /// IGNORAR has the same value, -3, as ABORTAR_REQUISICAO_NAO_VERIFICA_TENTATIVAS, so a
        /// caller cannot tell the two apart by value.
        /// </summary>
        public const long IGNORAR = -3;
        public const long ERRO = -1;

        /* retornos do metodo insereExportaErpInternoAcao */
        public const long ABORTAR_GRUPO = 0;
        public const long SUCESSO = 1;
        public const long AVISO = 2;
        public const long CONSULTA = 3;

        /* numeros de status das acoes */
        public const long STATUS_ACAO_INATIVA_MIGRACAO_COM_DADOS = 5;
        
        /// <summary>
        /// One minute in milliseconds: 60 × 1000.
        /// </summary>
        public const int UM_MINUTO = 60000;

        public const int MONTAXML_POSSUI_LINHAS = 1;
        public const int MONTAXML_SEM_LINHAS = 0;

        // Tipos de Requisicoes da Integra
        public const int TIPO_INTEGRA_LOGIN = 1;
        public const int TIPO_INTEGRA_CONFIG = 2;
        public const int TIPO_INTEGRA_ENVIO = 3;

        // Códigos Grupos Aplicação
        public const int CODIGO_GRUPO_PROCESSOS = 1;
        public const int CODIGO_GRUPO_FOLHA = 2;
        public const int CODIGO_GRUPO_GLOBAL = 5;
        public const int CODIGO_GRUPO_PUBLICACAO = 6;
        public const int CODIGO_GRUPO_MONITORIA = 10;
        public const int CODIGO_GRUPO_RESSINCRONIZACAO_ENVIO = 12;
        public const int CODIGO_GRUPO_CHECKPOINT = 14;
        public const int CODIGO_GRUPO_PERGUNTAS_RESPOSTAS = 15;
        public const int CODIGO_GRUPO_GARVELIA = 16;
        public const int CODIGO_GRUPO_CENTRAL_SOLUCOES = 17;
        public const int CODIGO_GRUPO_GLOBAL_ONVIO = 21;
        public const int CODIGO_GRUPO_FOLHA_ONVIO = 22;
        public const int CODIGO_GRUPO_NOTAS_FISCAIS_ONVIO = 25;
        public const int CODIGO_GRUPO_PUBLICACAO_ONVIO = 27;
        public const int CODIGO_GRUPO_SINCRONIZACAO_MIGRACAO_ONVIO = 28;
        public const int CODIGO_GRUPO_CUSTOS = 29;
        public const int CODIGO_GRUPO_API = 30;

        /* mensagens para o Onvio.cs */
        public const int NOME_DOCUMENTO_JA_EXISTE = 1;
        public const int DOCUMENTO_JA_VISUALIZADO = 2;
        public const int AVISO_GERADO_DE_ERRO = 3;
        public const int AVISO_GERADO_WARNING_CODE = 4;
        /// <summary>
        /// UPLOAD_STATIC_FILES has the same value, 1, as NOME_DOCUMENTO_JA_EXISTE, so the two can
        /// only be told apart by where they are used.
        /// </summary>
        public const int UPLOAD_STATIC_FILES = 1; //permite que sejam enviados mais de um arquivo anexo ao mesmo tempo

        /* retornos de acoes chamadas dentro de acoes controladoras da EXPORTA_ERP_ONVIO_INTERNO */
                                                                                // Acao de sincronizar uma empresa já existente no Onvio que não possui relacionamento com a empresa da base de dados do cliente
        public const long AVISO_REENVIAR_INFORMACAO = -109;                     // (Warning) // Deve ser reenviado todos os dados da empresa, pois identificou que ela ainda não existe no Onvio
        public const long AVISO_SOMENTE = -110;                                 // Emite apenas warning para o processamento da ação Exporta_Erp_Onvio_Interno
        public const long EMPRESA_JA_EXISTE_NO_DA = -111;                       // Error - Indica que a empresa já foi vinculada certificando que a empresa que está sendo vinculada realmente existe no Atendimento/Banco de dados do Cliente
        public const long ALTERACAO_DE_EMPRESA_QUE_NAO_EXISTE = -112;           // Error - Indica que a alteração falhou pois a empresa do banco de dados não foi encontrado no Onvio
        public const long EMPRESA_NAO_ENCONTRADA = -102;                        // Warning - Indica se a empresa não for encontrada

        public const long EMPREGADO_NAO_ENCONTRADO = -103;                      // Warning - Indica se o empregado não for encontrado
        public const long REINCLUIR_REGISTRO = -104;                            // Warning - Indica ao atendimento que deve tentar novamente reenviar o pacote de informações
        public const long CONFLITO_INCLUSAO = -105;                             // Error - registro já foi incluído e é o mesmo que esta tentando ser incluído
        public const long SEM_ACESSO_MODULO_ONVIO = -106;                       // Forbidden
        public const long CONFLITO_INCLUSAO_REGISTRO_DUPLICADO_POR_CHAVE_CUSTOMIZADA = -107;                                       // Conflito - registro já existe no Onvio

        /// <summary>
        /// EMPRESA_NAO_USA_DA has the same value, 0, as ABORTAR_GRUPO.
        /// </summary>
        public const long EMPRESA_NAO_USA_DA = 0;                                    // retorno caso a empresa não usa DA
        public const long CODIGO_TABELA_EMPRESA_FOLHA = 37;                          // codigo da tabela EMPRESAS_FOLHA
        public const long CODIGO_TABELA_EMPRESA_PROCESSOS = 1;                       // codigo da tabela EMPRESAS_PROCESSOS

        //Constantes da tabela - GEATENDIMENTOACOES
        //NivelIsolamento
        public const int ISOLATION_LEVEL_DEFAULT = 0; //fields: ISOLATION_LEVEL_DEFAULT 
        public const int ISOLATION_LEVEL_3       = 3; //fields: ISOLATION_LEVEL_3 

        //busca por codigos de tabela
        public const int CODIGO_TABELA_EMPREGADOS = 25;
        public const int CODIGO_TABELA_AFASTAMENTOS = 27;
        public const int CODIGO_TABELA_DEPENDENTE = 67;
        public const int CODIGO_TABELA_JORNADAS = 60;
        public const int CODIGO_TABELA_PARAMETROS = 24;
        public const int CODIGO_TABELA_SERVICOS = 15;
        public const int CODIGO_TABELA_CARGOS = 16;
        /// <summary>
        /// These table codes are the CODIGO_TABELA values written to GEATENDIMENTOACOES. The
        /// workers above use 71 and 73 as literals, so a change here must be made there too.
        /// </summary>
        public const int CODIGO_TABELA_PERGUNTAS_RESPOSTAS = 71;
        public const int CODIGO_TABELA_GARVELIA = 72;
        public const int CODIGO_TABELA_PERGUNTAS_SOLUCOES = 73;
        public const int CODIGO_TABELA_INTEGRA  = 70;
        public const int CODIGO_TABELA_INTERESTADUAL_ALIQUOTA = 79;
        public const int CODIGO_TABELA_SIMPLES_NACIONAL_ALIQUOTA = 80;
        public const int CODIGO_TABELA_EMPRESA_ONVIO = 82;
        public const int CODIGO_TABELA_EVENTOS_FOLHA_ONVIO = 90;
        public const int CODIGO_TABELA_EMPREGADOS_ONVIO = 93;
        public const int CODIGO_TABELA_ATENDIMENTO_EVENTOS_ONVIO = 95;
        public const int CODIGO_TABELA_EMPRESAS_SINCRONIZACAO = 119;
        public const int CODIGO_TABELA_SERVICOS_SINCRONIZACAO = 121;
        public const int CODIGO_TABELA_SINDICATO_EMPRESA_SINCRONIZACAO = 135;
        public const int CODIGO_TABELA_EMPRESA_BOXE_SINCRONIZACAO = 145;
        public const int CODIGO_TABELA_PUBLICACAO_PORTAL_EMPREGADO = 149;
        public const int CODIGO_TABELA_BAIXA_CATALOGO_NOTAS_DA = 35;
        
        public const string URL_SERVIDOR_PAR = "http://contabil01.example/contabil";
        public const string URL_SERVIDOR_IMPAR = "http://contabil02.example/contabil";
        public const string URL_MIGRACAO = "https://swift.example/swift/contabil";
        /// <summary>
        /// Selectors that choose between the server URLs above.
        /// </summary>
        public const int TIPO_URL_PAR = 1;
        public const int TIPO_URL_IMPAR = 2;
        public const int TIPO_URL_MIGRACAO = 3;
        public const int TIPO_RETORNO_SIMPLE_DTO_WITH_ID_AND_DELETE_PATH = 1;
        public const int TIPO_RETORNO_SIMPLE_DTO_WITH_ID = 2;
        public const int TIPO_RETORNO_NONE = 3;
        public const int TIPO_RETORNO_SIMPLE_DTO_WITH_ID_AND_HATEOS = 4;
        public const int TIPO_RETORNO_SIMPLE_DTO_WITH_ID_AND_DELETE_PATH_AND_WARNING_MESSAGE = 5;

        public const int RETORNO_INICIALIZACAO_SUCESSO = 1;
        public const int RETORNO_INICIALIZACAO_ERRO = -1;
        public const int RETORNO_INICIALIZACAO_ABORTAR_APLICACAO = -2;
        public const int ORIGEM_ACAO_REENVIO_PAI = 2;
        public const string RETORNO_SUCESSO = "SUCCESS";
        public const string RETORNO_PENDENTE = "PENDING";
        public const string RETORNO_PROCESSANDO = "IN_PROGRESS";
        public const string RETORNO_ERRO = "ERROR";
    }
}
