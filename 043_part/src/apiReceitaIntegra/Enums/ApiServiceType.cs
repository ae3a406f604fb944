namespace apiReceitaIntegra.Enums
{
    /// <summary>
    /// The Receita Integra APIs a request is made to (the LGPD services and repository name the
    /// LGPD one). Written from its callers, with the one member they name.
    /// </summary>
    public enum ApiServiceType
    {
        ReceitaIntegraLgpd
    }
}
