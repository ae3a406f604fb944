/*
 * Maps fiscal model codes to short display names through a fixed ordinal table, after trimming the
 * input and treating null as empty. Codes not in the table pass through unchanged, so callers get
 * the normalized code back when no name exists.
 */
using System;
using System.Collections.Generic;

namespace ApuracaoAssistida.Core.Auditoria.DocumentosFiscais
{
    internal static class EspeciesDocumento
    {
        private static readonly Dictionary<string, string> NomesResumidos =
            new Dictionary<string, string>(StringComparer.Ordinal)
            {
                { "03", "NFS-e" },
                { "55", "NF-e" },
                { "57", "CT-e" },
                { "62", "NFCom" },
                { "63", "BP-e" },
                { "65", "NFC-e" },
                { "66", "NF3e" },
                { "67", "CT-e OS" },
                { "75", "NFAg" },
                { "76", "NFGas" }
            };

        /// <summary>
        /// E.g. " 55 " returns "NF-e", while "99" returns "99".
        /// </summary>
        public static string ObterNomeOuCodigo(string codigoModelo)
        {
            string codigo = Normalizar(codigoModelo);
            string nome;
            return NomesResumidos.TryGetValue(codigo, out nome) ? nome : codigo;
        }

        /// <summary>
        /// E.g. "57" gives "57 (CT-e)", while an unknown code gives just the trimmed code.
        /// </summary>
        public static string MontarRotuloModelo(string codigoModelo)
        {
            string codigo = Normalizar(codigoModelo);
            string nome;
            return NomesResumidos.TryGetValue(codigo, out nome) ? codigo + " (" + nome + ")" : codigo;
        }

        /// <summary>
        /// True only for the codes 57, 63 and 67, compared after trimming.
        /// </summary>
        public static bool SemNcmNbs(string codigoModelo)
        {
            string codigo = Normalizar(codigoModelo);
            return codigo == "57" || codigo == "63" || codigo == "67";
        }

        private static string Normalizar(string codigoModelo)
        {
            return codigoModelo == null ? string.Empty : codigoModelo.Trim();
        }
    }
}
