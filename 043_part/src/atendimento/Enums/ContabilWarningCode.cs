/*
 * Warning codes numbered explicitly 0 to 5, with None (0) as the default.
 */
namespace atendimento.Enums
{
    public enum ContabilWarningCode
    {
        None = 0,
        [Texto("Não foi possível enviar o convite para o colaborador {codigo_empregado}, pois o email já esta em uso.")]
        UnableToLinkEmail = 1,
        /// <summary>
        /// Carries the same Texto message as UnableToLinkEmail, so the message alone cannot tell
        /// the two codes apart.
        /// </summary>
        [Texto("Não foi possível enviar o convite para o colaborador {codigo_empregado}, pois o email já esta em uso.")]
        CouldNotUpdateEmail = 2,
        ContactFoundByCustomSearch = 3,
        // Warning codes the service reads; numbered after the known ones.
        ContactLimitOfAccountantExceeded = 4,
        ContapfsaldoGreaterOrEqualToLimit = 5,
    }
}
