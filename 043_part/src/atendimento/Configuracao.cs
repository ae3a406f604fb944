namespace Atendimento
{
    /// <summary>
    /// The installation's settings the ingestion reads: the product model (FiltrosSql skips the
    /// ingestion for the restricted one) and the system version sent with each event
    /// (S1200PayloadBuilder: zero or less is sent as none). Written from these readers; nothing in
    /// the checkout sets them, so they keep their defaults (no model, no version).
    /// </summary>
    internal static class Configuracao
    {
        public static string Modelo;

        public static int VersaoSistema;
    }
}
