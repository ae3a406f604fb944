namespace 꽒
{
    /// <summary>
    /// Descreve o tipo de consentimento.
    /// </summary>
    public class TiposConsentimento
    {
        /// <summary>
        /// Tipo de consentimento agrupado.
        /// </summary>
        public const int Agrupado = 1;

        /// <summary>
        /// Tipo de consentimento único.
        /// </summary>
        public const int Unico = 2;

        /// <summary>
        /// Terceiro tipo de consentimento.
        /// </summary>
        public const int Terceiro = 3;

        /// <summary>
        /// Quarto tipo de consentimento.
        /// </summary>
        public const int Quarto = 4;
    }
}
