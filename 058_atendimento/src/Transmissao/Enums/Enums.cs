namespace atendimento.Transmissao.Enums
{

    /// <summary>
    /// The value is the bank's numeric code, not an ordinal.
    /// </summary>
    public enum BankCode
    {
        TRBank = 509,
        
    }

    public enum BankingPixKeyType
    {
        /// <summary>
        /// NONE is 0 by implicit order; there is no member with the value 2.
        /// </summary>
        NONE,
        CPF = 1,
        E_MAIL = 3,
        CELL_PHONE = 4,
        RANDOM = 5,
        COPY_AND_PASTE = 6,
        CREDIT_ACCOUNT = 7
    }
    
    public enum PaymentMethodType
    {
        /// <summary>
        /// None is 0, and explicit values follow from 1.
        /// </summary>
        None,
        Pix = 1,
        BarCode = 2,
        Account = 3
    }

    /// <summary>
    /// There is no zero member, so a default value is not any named type.
    /// </summary>
    public enum PaymentPayerType
    {
        Account = 1,
        Party= 2,
        AccountData= 3,
        Document = 4
    }

    /// Tipos de operação
    public enum BankingOperationCode
    {
        /// <summary>
        /// Quando o tipo de operação não for informado
        /// </summary>
        None = 0,
        
        /// <summary>
        /// Boleto de Cobrança
        /// </summary>
        Bankslip,
        
        /// <summary>
        /// Tributo
        /// </summary>
        Tax,
        
        /// <summary>
        /// Convênio
        /// </summary>
        Utilities,
        
        /// <summary>
        /// Faturas de Cartões Públicos
        /// </summary>
        Invoice,
        
        /// <summary>
        /// Folha de Pagamento
        /// </summary>
        Payroll,
        
        /// <summary>
        /// Férias
        /// </summary>
        Vacation,
        
        /// <summary>
        /// Verbas Rescisórias (Rescisões)
        /// </summary>
        TerminatationFees,
        
        /// <summary>
        /// 13º Salário
        /// </summary>
        Salary13th,
        
        /// <summary>
        /// Outras Verbas - 1/3, Adiantamento, Abono, Adiant. Salarial, 13º Sal. Antecipado
        /// </summary>
        OtherSalary,

        // Added for 043 (TorreTro EnvioContasPagarBancarias.cs, the payroll account and transfer
        // operations): the members it switches on that this enum lacked, appended after the
        // existing ones so their values stay as they were; the product's own numbers for them are
        // not known.
        CHECKING_ACCOUNT,
        SAVINGS_ACCOUNT,
        TED_ANOTHER_OWNERSHIP,
        TED_SAME_OWNERSHIP,
        DOC,
        TEC,
        DEPOSIT_SAME_OWNERSHIP,
        DEPOSIT_ANOTHER_OWNERSHIP,
        INFORMATION
    }

    /// <summary>
    /// Contratos de benefícios
    /// </summary>
    public enum BenefitContract
    {
        /// <summary>
        /// Vale Alimentação
        /// </summary>
        VALE_ALIMENTACAO = 1,

        /// <summary>
        /// Vale Refeição
        /// </summary>
        VALE_REFEICAO = 2,

        /// <summary>
        /// Vale Refeição/Vale Alimentação
        /// </summary>
        VR_VA = 3,

        /// <summary>
        /// Vale Alimentação - PAT
        /// </summary>
        VA_PAT = 4,

        /// <summary>
        /// Vale Refeição - PAT
        /// </summary>
        VR_PAT = 5,

        /// <summary>
        /// Vale Transporte
        /// </summary>
        MOBILIDADE = 6,

        /// <summary>
        /// Vale Saúde
        /// </summary>
        SAUDE = 7,

        /// <summary>
        /// Vale Home Office
        /// </summary>
        HOME_OFFICE = 8,

        /// <summary>
        /// Vale Combustível
        /// </summary>
        COMBUSTIVEL = 9,

        /// <summary>
        /// Vale Educação
        /// </summary>
        EDUCACAO = 10,

        /// <summary>
        /// Premiação
        /// </summary>
        PREMIACAO = 11
    }

    /// <summary>
    /// Starts at 1, so 0 is not a valid currency.
    /// </summary>
    public enum Currency
    {
        BRL = 1,
        USD = 2,
        EUR = 3
    }
}
