namespace atendimento.AtendimentoOnvio.Publicacao.StaticFiles
{
    /// <summary>
    /// Contém os parâmetros utilizados durante uma execução de upload de static files
    /// </summary>
    public class StaticFilesExecutionParams
    {
        /// <summary>
        /// Identifica o tipo de categorização do arquivo na estrutura de static files
        /// </summary>
        public CategoryType categoryType { get; set; }

        /// <summary>
        /// Identifica o tipo de acesso ao arquivo
        /// </summary>
        public AccessType accessType { get; set; }

        /// <summary>
        /// Identifica a aplicação dona do arquivo
        /// </summary>
        public string application { get; set; }

        /// <summary>
        /// Categoria do arquivo, utilizado pelos tipos Category e SubCategory
        /// </summary>
        public string category { get; set; }

        /// <summary>
        /// Subcategoria do arquivo, utilizado pelo tipo SubCategory
        /// </summary>
        public string subcategory { get; set; }

        /// <summary>
        /// Identifica se a publicação é temporária ou não
        /// </summary>
        public bool temp { get; set; }
    }
}
