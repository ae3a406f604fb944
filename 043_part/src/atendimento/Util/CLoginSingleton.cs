namespace atendimento.Util
{
    /// <summary>
    /// The login of the installation's web user, kept for the process once LoginLoader has read it
    /// (null or empty until then).
    /// </summary>
    public static class CLoginSingleton
    {
        public static string Identificador { get; set; }
    }
}
