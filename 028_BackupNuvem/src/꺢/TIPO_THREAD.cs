namespace 꺢
{
    /// <summary>
    /// Log origin of the scheduler (CONTINUO) and of one backup job (ESTAVEL), passed to the
    /// database thread base as its log origin like the other threads' numbers (daily helper 1,
    /// upload 3, stop/pause 5). Written from its callers; the two values are the free numbers.
    /// </summary>
    public static class TIPO_THREAD
    {
        public const int CONTINUO = 2;
        public const int ESTAVEL = 4;
    }
}
