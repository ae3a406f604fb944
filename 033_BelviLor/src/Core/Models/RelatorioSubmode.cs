using System;
using System.Collections.Generic;

namespace BelviLor.Core.Models
{
    /// <summary>
    /// Subfunção do estilo <see cref="ChatUIStyle.AnalisadorRelatorios"/>. Determina o agentId na API (agent/relatorio*).
    /// String no host/COM (SetSubmode(string)). Quando ChatUIStyle é outro, o submode é ignorado e o agentId vem do estilo.
    /// </summary>
    public static class RelatorioSubmode
    {
        /// <summary>
        /// GERAL has no entry in the agentId map, so it resolves to AgentIdGeral through the
        /// fallback.
        /// </summary>
        public const string GERAL = "GERAL";
        public const string BalancoPatrimonial = "BalancoPatrimonial";
        public const string DFC = "DFC";
        public const string DLPA = "DLPA";
        public const string DMPL = "DMPL";
        public const string DRE = "DRE";
        public const string EBITDA = "EBITDA";
        public const string LivroCaixa = "LivroCaixa";
        public const string Balancete = "Balancete";

        /// <summary>
        /// Fallback agentId for empty, unknown or GERAL submodes, so a report chat always gets some
        /// agent.
        /// </summary>
        public const string AgentIdGeral = "relatoriogeral";

        /// <summary>
        /// Lookups ignore case, so "dre" and "DRE" map to the same agentId. Keys must stay unique
        /// under that comparison.
        /// </summary>
        private static readonly Dictionary<string, string> AgentIdBySubmode = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { BalancoPatrimonial, "relatoriobalanco" },
            { DFC, "relatoriodfc" },
            { DLPA, "relatoriodlpa" },
            { DMPL, "relatoriodmpl" },
            { DRE, "relatoriodre" },
            { EBITDA, "relatorioebitda" },
            { LivroCaixa, "relatoriolivrocaixa" },
            { Balancete, "relatoriobalancete" }
        };

        /// <summary>Identificador enviado na API para o submode. Se não mapeado, usa relatoriogeral.</summary>
        public static string GetAgentIdForSubmode(string submode)
        {
            // Null, empty and whitespace-only values all resolve to the general agent without
            // touching the dictionary.
            if (string.IsNullOrWhiteSpace(submode))
                return AgentIdGeral;
            // Trims the value first, so " DRE " resolves to "relatoriodre". Any unknown text falls
            // back quietly instead of throwing.
            return AgentIdBySubmode.TryGetValue(submode.Trim(), out var agentId) ? agentId : AgentIdGeral;
        }

        /// <summary>
        /// Must hold the same keys as AgentIdBySubmode. A submode missing here shows "Relatório"
        /// even when it has its own agent.
        /// </summary>
        private static readonly Dictionary<string, string> DisplayNameBySubmode = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase)
        {
            { BalancoPatrimonial, "Balanço Patrimonial" },
            { DFC, "DFC" },
            { DLPA, "DLPA" },
            { DMPL, "DMPL" },
            { DRE, "DRE" },
            { EBITDA, "EBITDA" },
            { LivroCaixa, "Livro Caixa" },
            { Balancete, "Balancete" }
        };

        /// <summary>Nome exibido no conteúdo do 1º balão para o submode. Geral ou não mapeado = "Relatório".</summary>
        public static string GetDisplayNameForSubmode(string submode)
        {
            // GERAL is checked explicitly because it is absent from the display map, and blank
            // input also shows the generic name.
            if (string.IsNullOrWhiteSpace(submode) || string.Equals(submode.Trim(), GERAL, StringComparison.OrdinalIgnoreCase))
                return "Relatório";
            // Trimming matches GetAgentIdForSubmode, so the display name and the agent agree for
            // the same input.
            return DisplayNameBySubmode.TryGetValue(submode.Trim(), out var name) ? name : "Relatório";
        }
    }
}
