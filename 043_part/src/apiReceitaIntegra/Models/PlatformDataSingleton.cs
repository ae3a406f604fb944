namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// State of the platform shared by the Receita Integra services and repositories: whether the
    /// user asked to cancel (they stop between rows and before renewing a token). Written from its
    /// callers; nothing in the checkout asks to cancel, so it stays false until something sets it.
    /// </summary>
    public static class PlatformDataSingleton
    {
        public static bool UserCancelationToken { get; set; }
    }
}
