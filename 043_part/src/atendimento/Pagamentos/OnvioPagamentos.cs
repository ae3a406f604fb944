/*
 * Names the payment row columns that hold bill data, mandatory fields and payee bank details, and
 * declares JSON contracts for a payment: how it was paid, who pays, the transaction identifiers
 * and the method. Each contract property is mapped with Newtonsoft.Json to a lower camel case key
 * and set to be omitted when null or equal to its type's default.
 */
using atendimento.Transmissao.Enums;
using Newtonsoft.Json;

namespace atendimento.Pagamentos
{
    public static class OnvioPagamentos
    {
        //Campos boleto
        public const string CampoLinhaDigitavel = "LINHA_DIGITAVEL";
        public const string CampoVencimento = "VENCIMENTO";
        public const string CampoPix = "PIX";
        /// <summary>
        /// Two column names, VALOR_EM_ABERTO and VALOR_ABERTO, are kept for the open amount as
        /// separate constants.
        /// </summary>
        public const string CampoValorEmAberto = "VALOR_EM_ABERTO";
        public const string CampoValorAberto = "VALOR_ABERTO";
        //Campos obrigatorios
        public const string CampoCodigoEmpresa = "CODI_EMP"; //valor da coluna codigo do escritorio no atendimento
        public const string CampoDescricao = "DESCRICAO";
        public const string CampoNomeImposto = "NOME_IMPOSTO";
        public const string CampoGuidContabil = "GUID_CONTABIL";
        public const string CampoPaymentType = "PAYMENTTYPE";
        public const string CampoPaymentMethodType = "PAYMENTMETHODTYPE";
        public const string CampoDocumentType = "DOCUMENT_TYPE";

        /// <summary>
        /// Payee and bank account columns, including the account digit, key type and account type.
        /// </summary>
        public const string CampoCpfColaborador = "CPF_COLABORADOR";
        public const string CampoNumeroBanco = "NUMERO_BANCO";
        public const string CampoNomeColaborador = "NOME_COLABORADOR";
        public const string CampoAgenciaContaPagamento = "AGENCIA_CONTA_PAGAMENTO";
        public const string CampoContaCorrente = "CONTA_CORR";
        public const string CampoDigitoContaPagamento = "DIGITO_CONTA_PAGAMENTO";
        public const string CampoKeyType = "KEYTYPE";
        public const string CampoTipoConta = "TIPO_CONTA";
    }

    //Custom pago mediante
    public interface IPagamentoMediante
    {
        /// <summary>
        /// With DefaultValueHandling.Ignore, a long Tipo of 0 is dropped from the JSON, so a type
        /// code of 0 cannot be sent explicitly; a null Detalhes is dropped too.
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        long Tipo { get; set; }
        [JsonProperty("details", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        DetalhesPagamentoMediante Detalhes { get; set; }
    }
    //Causador do pagamento
    public interface IPagador
    {
        /// <summary>
        /// An enum at its zero value counts as the default and is omitted, just as 0 is for the
        /// long Tipo above.
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        PaymentPayerType Tipo { get; set; }
        [JsonProperty("details", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        DetalhesPagador Detalhes { get; set; }
    }
    //ID da transacao de pagamento
    public interface ITransacaoPagamento
    {
        /// <summary>
        /// For strings the default is null, so an empty string is still written as "correlationId":
        /// "", while null leaves the key out.
        /// </summary>
        [JsonProperty("correlationId", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        string CorrelationId { get; set; }
        [JsonProperty("operatorId", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        string OperatorId { get; set; }
    }
    //Tipo do metodo de pagamento
    public interface IMetodoPagamento
    {
        /// <summary>
        /// The same omission rule as IPagador.Tipo applies to this enum's zero value.
        /// </summary>
        [JsonProperty("type", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        PaymentMethodType Tipo { get; set; }
        [JsonProperty("details", NullValueHandling = NullValueHandling.Ignore, DefaultValueHandling = DefaultValueHandling.Ignore)]
        DetalhesMetodoPagamento Detalhes { get; set; }
    }
}
