using BelviLor.Core.Models;

namespace BelviLor.UI
{
    /// <summary>Helper do Analisador de Relatórios; o host escolhe o relatório por número.</summary>
    public class ChatUIHelperAnalisadorRelatorios : ChatUIHelper
    {
        private static readonly string[] SubmodesPorNumero =
        {
            RelatorioSubmode.GERAL, RelatorioSubmode.BalancoPatrimonial, RelatorioSubmode.DFC, RelatorioSubmode.DLPA,
            RelatorioSubmode.DMPL, RelatorioSubmode.DRE, RelatorioSubmode.EBITDA, RelatorioSubmode.LivroCaixa, RelatorioSubmode.Balancete
        };

        /// <summary>Número do host (0 = Geral, 1 = Balanço ... 8 = Balancete) para o nome do submode; desconhecido = GERAL.</summary>
        public static string SubmodeFromInt(int submode)
        {
            return submode >= 0 && submode < SubmodesPorNumero.Length ? SubmodesPorNumero[submode] : RelatorioSubmode.GERAL;
        }
    }
}
