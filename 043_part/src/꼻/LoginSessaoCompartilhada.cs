namespace 꼻
{
    /// <summary>
    /// The login state shared by the remote operation workers that share one session (꽇.RequisicaoOperacaoRemota with
    /// its shared flag): whether a login is under way, and when the last one happened (ticks).
    /// </summary>
    public static class LoginSessaoCompartilhada
    {
        public static bool 꽄꽿;

        public static long 꽄꼲;
    }
}
