namespace EFIntegration.PGSQL.Chatbot
{
    /// <summary>
    /// Enumerador com a situação do processamento de um relatório.
    /// </summary>
    public enum SituacaoProcessamento
    {
        /// <summary>
        /// These values are stored as integers in the situacao column. Renumbering them changes the
        /// meaning of rows already saved.
        /// </summary>
        ErroSemMotivo = -2,
        Erro = -1,
        Pendente = 0,
        EmProcessamento = 1,
        Concluido = 2,
    }
}
