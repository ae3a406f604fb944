using System;
using System.Globalization;
using System.Linq;
using System.Text;

namespace ApuracaoAssistida.Core.Shared
{
    /// <summary>
    /// Text and number forms shared by the panel's JSON: escaping, company codes, the competence
    /// (month) bounds, amounts with two decimals, CNPJ/CPF and NCM/NBS masks and times.
    /// </summary>
    internal static class FormatacaoUtil
    {
        private static readonly string[] FormatosCompetencia = { "MM/yyyy", "M/yyyy", "yyyy-MM", "yyyy-MM-dd", "dd/MM/yyyy" };

        public static string EscaparJson(string texto)
        {
            if (string.IsNullOrEmpty(texto)) return string.Empty;
            var sb = new StringBuilder(texto.Length + 8);
            foreach (char c in texto)
            {
                switch (c)
                {
                    case '"': sb.Append("\\\""); break;
                    case '\\': sb.Append("\\\\"); break;
                    case '\n': sb.Append("\\n"); break;
                    case '\r': sb.Append("\\r"); break;
                    case '\t': sb.Append("\\t"); break;
                    default:
                        if (c < ' ') sb.Append("\\u").Append(((int)c).ToString("x4", CultureInfo.InvariantCulture));
                        else sb.Append(c);
                        break;
                }
            }
            return sb.ToString();
        }

        public static string FormatarCodigoEmpresa(int codigo)
        {
            return codigo.ToString(CultureInfo.InvariantCulture);
        }

        /// <summary>The code at the start of a label such as "12 - EMPRESA"; 0 when there is none.</summary>
        public static int ExtrairCodigoEmpresa(string texto)
        {
            if (string.IsNullOrWhiteSpace(texto)) return 0;
            int codigo;
            return int.TryParse(texto.Split('-')[0].Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out codigo) ? codigo : 0;
        }

        /// <summary>The first day of the competence month, given as MM/yyyy (or yyyy-MM, or a date).</summary>
        public static DateTime ObterPrimeiroDiaCompetencia(string competencia)
        {
            DateTime data = DateTime.ParseExact((competencia ?? string.Empty).Trim(), FormatosCompetencia, CultureInfo.InvariantCulture, DateTimeStyles.None);
            return new DateTime(data.Year, data.Month, 1);
        }

        public static DateTime ObterUltimoDiaCompetencia(string competencia)
        {
            return ObterPrimeiroDiaCompetencia(competencia).AddMonths(1).AddDays(-1);
        }

        public static string FormatarDecimal(decimal valor)
        {
            return valor.ToString("0.00", CultureInfo.InvariantCulture);
        }

        public static decimal Arredondar2(decimal valor)
        {
            return Math.Round(valor, 2, MidpointRounding.AwayFromZero);
        }

        /// <summary>Masks 14 characters as a CNPJ (numeric or alphanumeric) and 11 as a CPF; other text is kept.</summary>
        public static string FormatarCnpjCpf(string inscricao)
        {
            string bruto = (inscricao ?? string.Empty).Trim();
            string s = new string(bruto.Where(char.IsLetterOrDigit).ToArray()).ToUpperInvariant();
            if (s.Length == 14) return s.Substring(0, 2) + "." + s.Substring(2, 3) + "." + s.Substring(5, 3) + "/" + s.Substring(8, 4) + "-" + s.Substring(12, 2);
            if (s.Length == 11) return s.Substring(0, 3) + "." + s.Substring(3, 3) + "." + s.Substring(6, 3) + "-" + s.Substring(9, 2);
            return bruto;
        }

        /// <summary>NCM as 0000.00.00 and NBS as 0.0000.00.00; a code of another length is kept.</summary>
        public static string FormatarNcmNbs(string tipoFiscal, string codigo)
        {
            string s = (codigo ?? string.Empty).Trim();
            if (tipoFiscal == "NCM" && s.Length == 8) return s.Substring(0, 4) + "." + s.Substring(4, 2) + "." + s.Substring(6, 2);
            if (tipoFiscal == "NBS" && s.Length == 9) return s.Substring(0, 1) + "." + s.Substring(1, 4) + "." + s.Substring(5, 2) + "." + s.Substring(7, 2);
            return s;
        }

        /// <summary>A time column as HH:mm:ss; NULL gives an empty string.</summary>
        public static string FormatarHora(object valor)
        {
            if (valor == null || valor == DBNull.Value) return string.Empty;
            if (valor is DateTime) return ((DateTime)valor).ToString("HH:mm:ss", CultureInfo.InvariantCulture);
            if (valor is TimeSpan) return ((TimeSpan)valor).ToString(@"hh\:mm\:ss", CultureInfo.InvariantCulture);
            return Convert.ToString(valor, CultureInfo.InvariantCulture).Trim();
        }
    }
}
