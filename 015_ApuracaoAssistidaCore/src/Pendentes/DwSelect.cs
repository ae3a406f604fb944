/*
 * Wraps one DataWindow select sent by the client and checks it against the arguments the
 * DataWindow declares before it is used. Ler strips the final top-level ORDER BY and parses the
 * argument text into name-to-type pairs. It then runs Validar, which requires the :names in the
 * SQL to match the declared names exactly and the four required ones to be present. SqlComCondicao
 * swaps the single 1 = 1 marker for a caller's condition. PreencherValores builds the
 * name-to-value map that ConsultaNomeada.Substituir needs, from FiltrosPendentes, the event id, or
 * neutral values.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;

namespace ApuracaoAssistida.Core.Pendentes
{
    /// <summary>Selects vindos das DataWindows do painel, com validacao forte do contrato esperado.</summary>
    internal sealed class DwSelect
    {
        private static readonly string[] ObrigatoriosEntradas = { "alCodiEmp", "adPeriodoIni", "adPeriodoFim", "alTipoEvento" };
        /// <summary>
        /// The pattern takes the first two identifiers of a line as name and type, ignoring leading
        /// punctuation and separators: "  alCodiEmp number[]" gives alCodiEmp and number.
        /// </summary>
        private static readonly Regex LinhaArgumento = new Regex(@"^\W*([A-Za-z_]\w*)\W+([A-Za-z_]\w*)", RegexOptions.Compiled);
        /// <summary>
        /// Word boundaries stop 11 = 1 or 1 = 10 from counting as the marker, and any spacing
        /// around = is accepted.
        /// </summary>
        private static readonly Regex MarcadorCondicao = new Regex(@"\b1\s*=\s*1\b", RegexOptions.Compiled);

        public string Chave { get; private set; }
        public string Sql { get; private set; }
        public Dictionary<string, string> Argumentos { get; private set; }

        public static DwSelect Ler(string chave, string select, string argumentos)
        {
            if (string.IsNullOrWhiteSpace(select))
            {
                throw new InvalidOperationException($"DW {chave}: o PowerBuilder nao enviou o select da DataWindow.");
            }

            // The ORDER BY is removed before trimming and validation, so any :names inside it are
            // not counted by Validar.
            var dw = new DwSelect {
                Chave = chave,
                Sql = RemoverOrdenacaoFinal(select).Trim(),
                Argumentos = LerArgumentos(argumentos),
            };
            dw.Validar();
            return dw;
        }

        public string SqlComCondicao(string condicao)
        {
            // The markers are counted on every call against the stored Sql, and zero or two or
            // more matches all throw.
            var marcadores = MarcadorCondicao.Matches(Sql).Count;
            if (marcadores != 1)
            {
                throw new InvalidOperationException(
                    $"DW {Chave}: esperava exatamente um marcador \"1 = 1\" no WHERE do select, encontrou {marcadores}. Ajuste a DataWindow.");
            }
            // Regex.Replace treats $ in the replacement as a group reference, so each $ is doubled
            // to stay literal. With condicao a = $1, "WHERE 1 = 1 AND b" becomes "WHERE (a = $1)
            // AND b". The parentheses stop an OR in the condition from binding to the rest of the
            // WHERE.
            return MarcadorCondicao.Replace(Sql, "(" + condicao.Replace("$", "$$") + ")");
        }

        public Dictionary<string, object> PreencherValores(FiltrosPendentes filtros, int idEvento)
        {
            var valores = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            // There is one entry per declared argument. Validar made that set equal to the names
            // used in the SQL, so Substituir finds a value for each :name.
            foreach (KeyValuePair<string, string> argumento in Argumentos)
            {
                valores[argumento.Key] = ValorDoArgumento(argumento.Key, argumento.Value, filtros, idEvento);
            }
            return valores;
        }

        private object ValorDoArgumento(string nome, string tipo, FiltrosPendentes filtros, int idEvento)
        {
            // Names are matched ignoring case. alCodiEmp returns the int array, which ParaLiteral
            // writes as a comma list; alNumDoc returns a long; alTipoEvento takes idEvento, not
            // filtros.TipoEvento.
            if (string.Equals(nome, "alCodiEmp", StringComparison.OrdinalIgnoreCase)) { return filtros.Empresas; }
            if (string.Equals(nome, "adPeriodoIni", StringComparison.OrdinalIgnoreCase)) { return filtros.PeriodoInicio; }
            if (string.Equals(nome, "adPeriodoFim", StringComparison.OrdinalIgnoreCase)) { return filtros.PeriodoFim; }
            if (string.Equals(nome, "alNumDoc", StringComparison.OrdinalIgnoreCase)) { return filtros.Documento; }
            if (string.Equals(nome, "alTipoEvento", StringComparison.OrdinalIgnoreCase)) { return idEvento; }

            // Argumento que a DW passar a declarar depois: so entra se tiver valor neutro definido aqui.
            switch (tipo.ToLowerInvariant())
            {
                // A declared number gets 0 and a string gets the empty literal ''. Any other type,
                // date included, throws.
                case "number": return 0;
                case "string": return string.Empty;
                default:
                    throw new InvalidOperationException(
                        $"DW {Chave}: o argumento novo :{nome} ({tipo}) nao tem valor neutro. Ajuste DwSelect.cs e teste a Apuracao Assistida.");
            }
        }

        private void Validar()
        {
            var usados = new HashSet<string>(ConsultaNomeada.ListarArgumentos(Sql), StringComparer.OrdinalIgnoreCase);
            var naDw = new HashSet<string>(Argumentos.Keys, StringComparer.OrdinalIgnoreCase);
            // SetEquals ignores order and duplicates, so the same :name used twice in the SQL
            // passes.
            if (!usados.SetEquals(naDw))
            {
                // A substituicao e feita uma por uma (:nome -> literal). Divergencia deixaria
                // argumento de pe ou preencheria um que o SQL nao espera.
                throw new InvalidOperationException(
                    $"DW {Chave}: os argumentos usados no SQL ({string.Join(",", usados)}) diferem dos declarados na DW ({string.Join(",", naDw)}).");
            }

            // This check runs after the set comparison, so it reports a required argument that is
            // missing from both the SQL and the declaration.
            var ausentes = ObrigatoriosEntradas.Where(nome => !naDw.Contains(nome)).ToArray();
            if (ausentes.Length > 0)
            {
                throw new InvalidOperationException(
                    $"DW {Chave}: argumentos obrigatorios ausentes ({string.Join(",", ausentes)}). A Apuracao Assistida depende deles; teste-a apos alterar a DW.");
            }
        }

        private static Dictionary<string, string> LerArgumentos(string argumentos)
        {
            var dicionario = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            // Null text gives an empty map. Blank lines and lines the pattern does not match are
            // skipped silently, and a repeated name keeps the type from its last line.
            foreach (var linha in (argumentos ?? string.Empty).Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries))
            {
                var m = LinhaArgumento.Match(linha);
                if (m.Success) { dicionario[m.Groups[1].Value] = m.Groups[2].Value; }
            }
            return dicionario;
        }

        /// <summary>
        /// Parenthesis depth is tracked so an ORDER BY inside a subquery or a window clause is
        /// kept. Only the last ORDER BY at depth zero is cut, together with everything after it.
        /// </summary>
        private static string RemoverOrdenacaoFinal(string sql)
        {
            int parenteses = 0;
            int ultimaOrdenacao = -1;
            for (int i = 0; i < sql.Length; i++)
            {
                char c = sql[i];
                // PularTexto returns the index of the closing quote, and the loop's i++ then moves
                // past it. The scanner in ConsultaNomeada instead returns the index after the
                // quote.
                if (c == '\'') { i = PularTexto(sql, i); continue; }
                if (c == '(') { parenteses++; }
                if (c == ')') { parenteses--; }
                if (parenteses == 0 && EhOrderBy(sql, i)) { ultimaOrdenacao = i; }
            }
            return ultimaOrdenacao >= 0 ? sql.Substring(0, ultimaOrdenacao) : sql;
        }

        private static bool EhOrderBy(string sql, int posicao)
        {
            // A word boundary is required before ORDER, so REORDER BY or X_ORDER BY is not
            // matched.
            if (posicao > 0 && (char.IsLetterOrDigit(sql[posicao - 1]) || sql[posicao - 1] == '_')) { return false; }
            if (string.Compare(sql, posicao, "ORDER", 0, 5, StringComparison.OrdinalIgnoreCase) != 0) { return false; }
            int i = posicao + 5;
            int fim = i;
            while (i < sql.Length && char.IsWhiteSpace(sql[i])) { i++; }
            // i > fim demands at least one whitespace character between ORDER and BY, so ORDERBY
            // does not match.
            return i > fim && string.Compare(sql, i, "BY", 0, 2, StringComparison.OrdinalIgnoreCase) == 0;
        }

        private static int PularTexto(string sql, int inicio)
        {
            for (int i = inicio + 1; i < sql.Length; i++)
            {
                if (sql[i] != '\'') { continue; }
                // '' dentro de uma string literal e aspa escapada, nao fim do literal.
                if (i + 1 < sql.Length && sql[i + 1] == '\'') { i++; continue; }
                return i;
            }
            // An unclosed literal runs to the end, so nothing after its opening quote is checked
            // for ORDER BY.
            return sql.Length;
        }
    }
}
