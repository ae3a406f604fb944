/*
 * Holds mutable static fields, so every reader in the process sees whatever value was last
 * written.
 */
namespace atendimento.Compartilhados
{
    public static class PlanilhaExcelConstantes
    {
        public static int QuantidadeLinhas;
        public static string CaminhoArquivo;
        public static string NomeArquivo;
        public static string NomePlanilha;
        public static bool ArquivoValido;
    }
}
