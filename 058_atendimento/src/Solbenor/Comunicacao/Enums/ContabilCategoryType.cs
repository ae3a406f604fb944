namespace atendimento.Solbenor.Comunicacao.Enums
{
    #region Usings

    #endregion

    /// <summary>
    ///   Identifica o tipo da categoria contábil.
    /// </summary>
    public enum ContabilCategoryType
    {
        /// <summary>
        /// Zero is the default when nothing is set, so an unset value reads as Unknown.
        /// </summary>
        Unknown = 0,

        /// <summary>
        ///   Despesa
        /// </summary>
        Expense = 1,

        /// <summary>
        ///   Receita
        /// </summary>
        Income = 2
    }
}
