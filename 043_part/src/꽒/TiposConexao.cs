namespace 꽒
{
    /// <summary>
    /// Constantes para assinatura.
    /// </summary>
    public class TiposConexao
    {
        /// <summary>
        /// Tipo de conexão única.
        /// </summary>
        public const string Belvo = "BELVO";

        /// <summary>
        /// Tipo de conexão única.
        /// </summary>
        public const string Pluggy = "PLUGGY";
    }
}
