using atendimento.Enums;

namespace apiReceitaIntegra.Models
{
    /// <summary>
    /// Helpers of the Receita Integra repository: the table a destination's follow-up requests are
    /// queued in (DefineDestinationType). That table's name is not in the checkout: it is read from
    /// the hidden table, and fails there.
    /// </summary>
    public static class Helpers
    {
        public static string DefineDestinationType(DestinationType destinationType)
        {
            switch (destinationType)
            {
                case DestinationType.ReceitaIntegra:
                    return TextosReceitaIntegra.TABELA_MENSAGENS_RECEITA_INTEGRA;
                default:
                    throw new System.ArgumentOutOfRangeException(nameof(destinationType));
            }
        }
    }
}
