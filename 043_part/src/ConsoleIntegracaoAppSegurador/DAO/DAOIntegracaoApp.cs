namespace ConsoleIntegracaoAppSegurador.DAO
{
    /// <summary>
    /// The integration-app DAO a DAOEspecialista is given (its IntegracaoApp field); nothing in the
    /// checkout calls a member of it.
    /// </summary>
    public class DAOIntegracaoApp
    {
    }
}
