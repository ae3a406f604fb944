using System;

namespace 꽷
{
    /// <summary>
    /// Written from its callers (EnvioContasPagarBancarias.cs MontarOperacaoBancaria): a bar-code payment's
    /// or a transfer's data read through getters, in the declaration order of its model
    /// 꽇.BarCodePaymentDetails (API.cs), which implements it: bar code, due date, subject, document
    /// number, document type, name, type.
    /// </summary>
    public interface IDadosPagamentoCodigoBarras
    {
        string 꽀();

        DateTime 꽫();

        string 꼻();

        string 꼨();

        long 꽒();

        string 꾈();

        long 꽷();
    }
}
