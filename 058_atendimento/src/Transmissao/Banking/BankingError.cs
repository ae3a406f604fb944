/*
 * Banking error kinds numbered implicitly from NONE at 0 to DESCONHECIDO at 4.
 */
namespace atendimento.Transmissao.Banking
{
    public enum BankingError
    {
        NONE,
        EMAIL,
        PHONE,
        EXISTS,
        DESCONHECIDO
    }
}
