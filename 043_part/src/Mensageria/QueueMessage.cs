namespace Mensageria
{
    /// <summary>
    ///  Contém constantes de mensagens a empilhar
    /// </summary>
    public class QueueMessage
    {
        /// <summary>
        /// Arquivos_Mensagens
        /// </summary>
        public const int ArquivosMensagens = 1;

        /// <summary>
        /// Quebra_Arquivos_Mensagens
        /// </summary>
        public const int QuebraArquivosMensagens = 2;

        /// <summary>
        /// Comprreso_Arquivos_Mensagens
        /// </summary>
        public const int CompressaoArquivosMensagens = 4;

        /// <summary>
        /// Constante de InvoiceOpenFlowID = 1 para Investigar
        /// </summary>
        public const int InvoiceOpenFlowInvestigar = 1;
        
        /// <summary>
        /// Constante de InvoiceOpenFlowID = 2 para Aceito
        /// </summary>
        public const int InvoiceOpenFlowAceito = 2;
        
        /// <summary>
        /// Constante de InvoiceOpenFlowID = 3 para Rejeito
        /// </summary>
        public const int InvoiceOpenFlowRejeito = 3;
        
        /// <summary>
        /// Constante que Representa 'Estornada'
        /// </summary>
        public const int Estornada = 1;
        
        /// <summary>
        /// Constante que Representa 'Vigente'
        /// </summary>
        public const int Vigente = 2;
        
        /// <summary>
        /// Constante que Representa 'Placeholder para Billing'
        /// </summary>
        public const int PlaceholderBilling = 3;

        /// <summary>
        /// Constante que Representa 'Laço de Bilhetagem Placeholder'
        /// </summary>
        public const int LacoBilhetagemPlaceholder = 4;

        /// <summary>
        /// Constante que Representa ProductCategoryId '1'
        /// </summary>
        public const int ProductCategoryIdPadrao = 1;

        /// <summary>
        /// IndicadorInativo and IndicadorAtivo follow the same 0 and 1 convention as the sent flag
        /// checked in ProcessPayMsg.
        /// </summary>
        public const int IndicadorInativo = 0;

        public const int IndicadorAtivo = 1;
        
        /// <summary>
        /// Constante que Representa Status Importação 'B'
        /// </summary>
        public const string StatusImportacaoB = "B";
        
        /// <summary>
        /// Constante que Representa Status Importação 'I'
        /// </summary>
        public const string StatusImportacaoI = "I";
        /// <summary>
        /// URL da api de consulta de participantes
        /// </summary>
        public const string UrlConsultaParticipantes = "api/br-gov-national-registries/v1/br-entity/cnpj/{cnpj}";
        /// <summary>
        /// Código de erro que representa o status 'OK' na API
        /// </summary>
        public const string StatusApiOk = "OK";

        /// <summary>
        /// The bounds run from 1 to 30 inclusive only if the callers compare against them that way.
        /// </summary>
        public const long LimiteInferior = 1L;

        public const long LimiteSuperior = 30L;
    }
}
