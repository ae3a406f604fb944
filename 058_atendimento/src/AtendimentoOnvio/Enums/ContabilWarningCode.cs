/*
 * Warning codes where zero means no warning; the first two carry a Texto message template whose
 * {codigo_empregado} placeholder takes the employee code.
 */
namespace atendimento.AtendimentoOnvio.Enums
{
    public enum ContabilWarningCode
    {
        None = 0,

        [Texto("Não foi possivel enviar o convite para o empregado {codigo_empregado}, pois o email já esta em uso.")]
        UnableToLinkEmail = 1,
        [Texto("Não foi possivel enviar o convite para o empregado {codigo_empregado}, pois o email já esta em uso.")]
        CouldNotUpdateEmail = 2,
        ContactFoundByCustomSearch = 3,
    }
}
