namespace 꽫
{
    /// <summary>
    /// Centraliza os status de situação usados pela carga de desligamento e a interpretação da situação do eSocial.
    /// </summary>
    internal static class SituacaoEsocial
    {
        /// <summary>
        /// These are the status values held as text in the status columns; a comparison must match
        /// them exactly, in upper case.
        /// </summary>
        public const string StatusAtivo = "ACTIVE";
        public const string StatusDesligado = "TERMINATED";
        public const string StatusAvisoPrevio = "NOTICE_PERIOD";
        public const string StatusDesligamentoRegistrado = "TERMINATION_REGISTERED";
        public const string StatusTrabalhando = "WORKING";
        public const string StatusAfastado = "ON_LEAVE";
        /// <summary>
        /// Not read in this class; EhTrabalhado compares against another value.
        /// </summary>
        private const string SituacaoTrabalhado = "TRABALHADO";

        /// <summary>
        /// Interpreta a situação a partir da data informada e da situação trabalhada.
        /// </summary>
        public static global::꽀.LeituraSituacaoEsocial InterpretarSituacao(System.Nullable<System.DateTime> data, string situacao)
        {
            // No date gives no interpretation at all, and the caller receives null.
            if (!data.HasValue)
            {
                return null;
            }

            // Only the date part is compared, so an event dated today counts as already reached,
            // not as future.
            if (System.DateTime.Now.Date < data.Value.Date)
            {
                // A future date leads to one of two results depending on the worked situation; a
                // past or current date ignores the situation.
                if (EhTrabalhado(situacao))
                {
                    return CriarInterpretacao(a.gv.꽰꽁(), a.gv.꽰꽈(), a.gv.꽰꽴());
                }

                return CriarInterpretacao(a.gv.꽰꽁(), a.gv.꽰꽶(), a.gv.꽰꽴());
            }

            return CriarInterpretacao(a.gv.꽰꽁(), a.gv.꽰꽶(), a.gv.꽰꾓());
        }

        /// <summary>
        /// Monta a representação da interpretação da situação.
        /// </summary>
        public static global::꽀.LeituraSituacaoEsocial CriarInterpretacao(string primeiro, string segundo, string terceiro)
        {
            return new global::꽀.LeituraSituacaoEsocial()
            {
                꼾꽱 = primeiro,
                꼾꾖 = segundo,
                꼾꾎 = terceiro
            };
        }

        private static bool EhTrabalhado(string situacao)
        {
            // Null, empty or blank text never counts as worked; other text is trimmed and
            // upper-cased before the comparison.
            return !string.IsNullOrWhiteSpace(situacao) && situacao.Trim().ToUpperInvariant() == a.gv.꾅꽀();
        }
    }
}
