namespace atendimento.Solbenor.Comunicacao.Enums
{
    /// <summary>
    ///   Identificação dos tipos de licenças disponíveis.
    /// </summary>
    public enum SgdTipoLicenca
    {
        /// <summary>
        ///   Nenhuma licença de teste
        /// </summary>
        Nenhuma = 0,

        /// <summary>
        ///   Onvio Contábil free trial, com uso limitado
        /// </summary>
        FreeTrial = 1,

        /// <summary>
        ///   Onvio Contábil paga, ativa e válida
        /// </summary>
        Paga = 2,

        /// <summary>
        ///   Licença de teste especial para indiciar de licenças PAGA para FREE TRIAL.
        /// </summary>
        GoldenTicket = 3,

        /// <summary>
        ///   Licença cancelada
        /// </summary>
        Cancelado = 4,

        /// <summary>
        ///   Onvio Contabil paga mensal sem controle de quantidade de licenças 
        /// </summary>
        PagaEscritorio = 5
    };
}
