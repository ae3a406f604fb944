namespace atendimento.Enums
{
    /// <summary>
    /// Solution offered with a log entry of the service (written with the message): none, or the
    /// remote server's refusal (HTTP 403), the cases the service writes.
    /// </summary>
    public enum SolutionCodes
    {
        None = 0,
        ServidorRemotoRetornouErro403 = 403,
    }
}
