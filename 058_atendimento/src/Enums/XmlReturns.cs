namespace atendimento.Enums
{
    /// <summary>
    /// Return codes: 0 is success, and every failure is negative; the values are compared as
    /// numbers, so they must not change.
    /// </summary>
    public enum XmlReturns
    {
        CompanyAlterationNotFound = -112,
        CompanyExistsOnDA = -111,
        
        /// <summary>
        /// Existem apenas alertas a serem exibidos ao usuário
        /// </summary>
        WarningOnly = -110,
        
        WarningResendInformation = -109,
        
        DAFailed = -108,
        UnexpectedFailedDA = -107,
        UnexpectedFailedOnSaveDA = -106,
        RegistryNotFound = -105,
        EmployeeNotFound = -103,
        CompanyNotFound = -102,
        CriticalErroDA = -101,
        RegistryNotFoundOnDA = -100,
        /// <summary>
        /// OfflineDA (-99) and OfflineDAProcess (-7) are separate codes and must not be merged.
        /// </summary>
        OfflineDA = -99,
        OfflineDAProcess = -7,
        LoginNotAuthSession = -3,
        LoginSessionNotFound = -2,
        Error = -1,
        RequestOk = 0,
        // Codes the service (043) reads that the checkout does not number: numbered after the known ones.
        InvalidToken = -113,
        TokenExpired = -114,
        InvalidHash = -115,
        ExpiredHash = -116,
        Success = RequestOk,
    }
}
