/*
 * Turns free-form competence text from the dashboard into a single month and year, an interval, or
 * a current-month marker. Parse builds a lowercase, accent-free copy for keyword and month-name
 * checks, while its regexes run on the trimmed raw text. It tries patterns in a fixed order
 * (current month, interval, month/four-digit year, slash dates, month names, bare month digits)
 * and returns at the first one that yields valid numbers. Missing years are filled from the
 * caller's current year, and tuple fields the chosen kind does not use are zero.
 */
using System;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;

namespace BelviLor.UI
{
    /// <summary>
    /// Interpreta os valores digitados no campo de competência do dashboard (formato livre).
    /// </summary>
    internal enum DashboardCompetenciaResultKind
    {
        /// <summary>
        /// Returned for empty input or when no pattern yields valid numbers; every numeric field is
        /// then zero.
        /// </summary>
        Invalid,
        SingleMonth,
        MesAtual,
        /// <summary>
        /// This is the only kind that fills MesInicio, AnoInicio, MesFim and AnoFim; Mes and Ano
        /// stay zero.
        /// </summary>
        Range,
        /// <summary>
        /// Set for slash text without a year, such as "5/12", and Mes holds the second number.
        /// </summary>
        Ambiguous
    }

    internal static class DashboardCompetenciaParser
    {
        private static readonly string[] MesesExtenso = new[]
        {
            "janeiro", "fevereiro", "março", "abril", "maio", "junho",
            "julho", "agosto", "setembro", "outubro", "novembro", "dezembro"
        };

        /// <summary>
        /// These spellings are the ones that can match normalized input, because normalization
        /// turns "março" into "marco".
        /// </summary>
        private static readonly string[] MesesExtensoSemAcento = new[]
        {
            "janeiro", "fevereiro", "marco", "abril", "maio", "junho",
            "julho", "agosto", "setembro", "outubro", "novembro", "dezembro"
        };

        /// <summary>
        /// These are tried only after no full name matched, and by substring, so "setembro" would
        /// also hit "set".
        /// </summary>
        private static readonly string[] MesesAbrev = new[]
        {
            "jan", "fev", "mar", "abr", "mai", "jun", "jul", "ago", "set", "out", "nov", "dez"
        };

        /// <summary>
        /// The result feeds substring tests, so "  Mês Atual " becomes "mes atual".
        /// </summary>
        private static string NormalizeForMatch(string s)
        {
            if (string.IsNullOrWhiteSpace(s))
                return "";
            s = s.Trim().ToLowerInvariant();
            s = RemoveAccents(s);
            return s;
        }

        private static string RemoveAccents(string s)
        {
            if (string.IsNullOrEmpty(s))
                return s;
            // FormD splits letters such as "ç" into a base letter plus a combining mark. Dropping
            // the NonSpacingMark characters leaves "c", and FormC then recomposes whatever
            // remains.
            var nf = s.Normalize(NormalizationForm.FormD);
            var sb = new StringBuilder();
            foreach (var c in nf)
            {
                var u = CharUnicodeInfo.GetUnicodeCategory(c);
                if (u != UnicodeCategory.NonSpacingMark)
                    sb.Append(c);
            }
            return sb.ToString().Normalize(NormalizationForm.FormC);
        }

        /// <summary>
        /// Retorna o tipo de resultado e, conforme o caso, mes/ano ou intervalo preenchidos.
        /// </summary>
        public static (DashboardCompetenciaResultKind Kind, int Mes, int Ano, int MesInicio, int AnoInicio, int MesFim, int AnoFim) Parse(
            string input,
            int currentYear,
            int currentMonth)
        {
            if (string.IsNullOrWhiteSpace(input))
                return (DashboardCompetenciaResultKind.Invalid, 0, 0, 0, 0, 0, 0);

            var raw = input.Trim();
            var n = NormalizeForMatch(raw);

            // Mês atual
            if (IsMesAtual(n))
                return (DashboardCompetenciaResultKind.MesAtual, currentMonth, currentYear, 0, 0, 0, 0);

            // Intervalo: 1/2025 a 3/2025, 1/25 a 3/25
            var rangeMatch = Regex.Match(raw, @"(?:de\s+)?(\d{1,2})/(\d{2,4})\s+a\s+(\d{1,2})/(\d{2,4})", RegexOptions.IgnoreCase);
            // This runs before the single-month patterns because "1/2025 a 3/2025" also contains a
            // month/year pair. An out-of-range month falls through to the later checks. For
            // example, "de 1/25 a 3/25" gives a Range from 1/2025 to 3/2025.
            if (rangeMatch.Success)
            {
                var m1 = int.Parse(rangeMatch.Groups[1].Value, CultureInfo.InvariantCulture);
                var a1 = ParseYear(rangeMatch.Groups[2].Value, currentYear);
                var m2 = int.Parse(rangeMatch.Groups[3].Value, CultureInfo.InvariantCulture);
                var a2 = ParseYear(rangeMatch.Groups[4].Value, currentYear);
                if (m1 >= 1 && m1 <= 12 && m2 >= 1 && m2 <= 12 && a1 > 0 && a2 > 0)
                    return (DashboardCompetenciaResultKind.Range, 0, 0, m1, a1, m2, a2);
            }

            // Mês/ano com ano de quatro dígitos (ex.: 06/2025)
            var mesAnoMatch = Regex.Match(raw, @"\b(\d{1,2})/(\d{4})\b");
            // A four-digit year is required, so "06/2025" returns month 6 of 2025 here, while
            // "6/25" goes on to the slash pattern.
            if (mesAnoMatch.Success)
            {
                var mesAno = int.Parse(mesAnoMatch.Groups[1].Value, CultureInfo.InvariantCulture);
                if (mesAno >= 1 && mesAno <= 12)
                    return (DashboardCompetenciaResultKind.SingleMonth, mesAno, ParseYear(mesAnoMatch.Groups[2].Value, currentYear), 0, 0, 0, 0);
            }

            // Barra: dia/mês ou dia/mês/ano (ex.: 5/12, 15/06/2023)
            var slashMatch = Regex.Match(raw, @"\b(\d{1,2})/(\d{1,2})(?:/(\d{2,4}))?\b");
            if (slashMatch.Success)
            {
                var a = int.Parse(slashMatch.Groups[1].Value, CultureInfo.InvariantCulture);
                var b = int.Parse(slashMatch.Groups[2].Value, CultureInfo.InvariantCulture);
                var yPart = slashMatch.Groups[3].Value;

                // The first number is read as the day and the second as the month, so "15/06/2023"
                // gives month 6 of 2023.
                if (a >= 1 && a <= 31 && b >= 1 && b <= 12)
                {
                    if (!string.IsNullOrEmpty(yPart))
                    {
                        var y = ParseYear(yPart, currentYear);
                        return (DashboardCompetenciaResultKind.SingleMonth, b, y, 0, 0, 0, 0);
                    }

                    // Ambiguidade: "5/12" pode ser dia/mês (5 dez) ou mês/ano (mai/2012)
                    if (a <= 31 && b <= 12 && a != b)
                        return (DashboardCompetenciaResultKind.Ambiguous, b, currentYear, 0, 0, 0, 0);

                    // Reached only when both numbers are equal, so "3/3" gives month 3 of the
                    // current year.
                    return (DashboardCompetenciaResultKind.SingleMonth, b, currentYear, 0, 0, 0, 0);
                }

                // A second number above 12 but at most 31 is treated as the day. For example,
                // "6/25" gives month 6 of the current year.
                if (a >= 1 && a <= 12 && b >= 1 && b <= 31)
                    return (DashboardCompetenciaResultKind.SingleMonth, a, currentYear, 0, 0, 0, 0);
            }

            // Nome do mês em português/abreviado
            var mesFromText = TryParseMonthFromText(n, raw);
            if (mesFromText >= 1 && mesFromText <= 12)
            {
                // The year is the first standalone 19xx or 20xx in the text, so "junho 2024" gives
                // 6/2024; otherwise the current year is used.
                var y = TryExtractYear(raw, currentYear);
                return (DashboardCompetenciaResultKind.SingleMonth, mesFromText, y, 0, 0, 0, 0);
            }

            // Apenas dígitos 1–12 (ex.: 7 ou 07), sem barra
            var justDigits = Regex.Match(raw, @"\b(0?[1-9]|1[0-2])\b");
            // Skipped when the text holds any digit/digit slash pair, since the earlier branches
            // already handled or rejected it. For example, "07" gives month 7 of the current year.
            if (justDigits.Success && !Regex.IsMatch(raw, @"\d{1,2}/\d{1,2}"))
            {
                var mes = int.Parse(justDigits.Groups[1].Value, CultureInfo.InvariantCulture);
                var y = TryExtractYear(raw, currentYear);
                return (DashboardCompetenciaResultKind.SingleMonth, mes, y, 0, 0, 0, 0);
            }

            return (DashboardCompetenciaResultKind.Invalid, 0, 0, 0, 0, 0, 0);
        }

        private static bool IsMesAtual(string normalized)
        {
            // The Contains test also accepts "mes atual" inside longer text, while "mesatual" must
            // be the whole normalized input.
            return normalized == "mes atual"
                || normalized == "mesatual"
                || normalized.Contains("mes atual");
        }

        private static int TryParseMonthFromText(string normalized, string raw)
        {
            // Matching is by substring, and the first month in calendar order wins.
            for (int i = 0; i < 12; i++)
            {
                if (normalized.Contains(MesesExtenso[i]) || normalized.Contains(MesesExtensoSemAcento[i]))
                    return i + 1;
            }
            for (int i = 0; i < 12; i++)
            {
                if (normalized.Contains(MesesAbrev[i]))
                    return i + 1;
            }
            return 0;
        }

        private static int TryExtractYear(string raw, int defaultYear)
        {
            var y = Regex.Match(raw, @"\b(20\d{2}|19\d{2})\b");
            if (y.Success && int.TryParse(y.Groups[1].Value, NumberStyles.None, CultureInfo.InvariantCulture, out int year))
                return year;
            return defaultYear;
        }

        private static int ParseYear(string value, int defaultYear)
        {
            if (string.IsNullOrEmpty(value))
                return defaultYear;

            // Two-digit years map into 2000–2099, so "25" becomes 2025.
            if (value.Length == 2 && int.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out var yy))
            {
                if (yy < 0 || yy > 99)
                    return defaultYear;
                return 2000 + yy;
            }

            // Other lengths are taken literally, so "2023" stays 2023 and a three-digit "123"
            // stays 123.
            if (int.TryParse(value, NumberStyles.None, CultureInfo.InvariantCulture, out var y))
                return y;

            return defaultYear;
        }
    }
}
