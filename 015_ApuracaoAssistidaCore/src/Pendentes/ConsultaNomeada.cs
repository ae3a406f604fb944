/*
 * Builds final SQL text by replacing each :name argument with a literal, and lists those names so
 * a caller can compare them with a declaration. Both methods scan left to right and skip
 * single-quoted literals whole, treating '' as an escaped quote. A colon starts an argument only
 * when a letter or underscore follows it and no colon precedes it. Substituir turns each value
 * into text through ParaLiteral and fails on any name that has no value. FiltrosPendentes holds
 * filter values that feed those arguments.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;

namespace ApuracaoAssistida.Core.Pendentes
{
    /// <summary>Troca :argumentos por literais antes de passar o SQL a base de dados.</summary>
    internal static class ConsultaNomeada
    {
        /// <param name="valores">Textos, datas, inteiros, decimais ou listas de inteiros.</param>
        public static string Substituir(string sql, IDictionary<string, object> valores)
        {
            if (sql == null) { throw new ArgumentNullException(nameof(sql)); }
            if (valores == null) { throw new ArgumentNullException(nameof(valores)); }

            // The values are copied into a case-insensitive dictionary so :ALCODIEMP and
            // :alCodiEmp find the same value whatever comparer the caller used. If two keys differ
            // only by case, the later one wins.
            var nomesOriginais = new Dictionary<string, object>(StringComparer.OrdinalIgnoreCase);
            foreach (var par in valores)
            {
                nomesOriginais[par.Key] = par.Value;
            }
            var saida = new StringBuilder(sql.Length + 256);
            for (int i = 0; i < sql.Length; i++)
            {
                char caractere = sql[i];
                if (caractere == '\'')
                {
                    // CopiarLiteralTexto returns the index just past the closing quote.
                    // Subtracting one cancels the loop's i++, so scanning resumes exactly there.
                    i = CopiarLiteralTexto(sql, i, saida) - 1;
                    continue;
                }

                // In :x::date the first colon starts argument x. Each colon of :: then fails the
                // test: the first because a colon follows it, the second because a colon precedes
                // it.
                bool inicioArgumento = caractere == ':'
                    && i + 1 < sql.Length
                    && (char.IsLetter(sql[i + 1]) || sql[i + 1] == '_')
                    && (i == 0 || sql[i - 1] != ':'); // nao mexe em cast ::timestamp dentro do select.
                if (!inicioArgumento)
                {
                    saida.Append(caractere);
                    continue;
                }

                int fim = i + 1;
                // The name runs over letters, digits and underscores, so in :alCodiEmp) the name
                // is alCodiEmp and the parenthesis is kept.
                while (fim < sql.Length && (char.IsLetterOrDigit(sql[fim]) || sql[fim] == '_')) { fim++; }
                string nome = sql.Substring(i + 1, fim - i - 1);

                if (!nomesOriginais.TryGetValue(nome, out object valor))
                {
                    throw new InvalidOperationException("Argumento da DataWindow sem valor: :" + nome);
                }

                saida.Append(ParaLiteral(valor, nome));
                // Subtracting one offsets the loop's i++, so scanning resumes at the first
                // character after the name.
                i = fim - 1;
            }

            return saida.ToString();
        }

        /// <summary>Lista cada argumento :nome uma vez, sem tocar no conteudo de literais.</summary>
        public static IReadOnlyList<string> ListarArgumentos(string sql)
        {
            // vistos removes duplicates regardless of case, while nomes keeps the casing and order
            // of first appearance.
            var nomes = new List<string>();
            var vistos = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
            for (int i = 0; i < sql.Length; i++)
            {
                if (sql[i] == '\'') { i = PularLiteralTexto(sql, i) - 1; continue; }
                if (sql[i] != ':' || i + 1 >= sql.Length || !(char.IsLetter(sql[i + 1]) || sql[i + 1] == '_') || (i > 0 && sql[i - 1] == ':')) { continue; }
                int fim = i + 1;
                while (fim < sql.Length && (char.IsLetterOrDigit(sql[fim]) || sql[fim] == '_')) { fim++; }
                string nome = sql.Substring(i + 1, fim - i - 1);
                if (vistos.Add(nome)) { nomes.Add(nome); }
                i = fim - 1;
            }

            return nomes;
        }

        private static int CopiarLiteralTexto(string sql, int inicio, StringBuilder destino)
        {
            int fim = PularLiteralTexto(sql, inicio);
            destino.Append(sql, inicio, fim - inicio);
            return fim;
        }

        /// <summary>
        /// Returns the index after the closing quote, or sql.Length if the literal never closes, so
        /// after an unterminated literal neither scan touches the rest of the text.
        /// </summary>
        private static int PularLiteralTexto(string sql, int inicio)
        {
            for (int i = inicio + 1; i < sql.Length; i++)
            {
                if (sql[i] != '\'') { continue; }

                // A doubled quote inside a literal is an escaped quote, so 'd''agua' ends only at
                // its last quote.
                if (i + 1 < sql.Length && sql[i + 1] == '\'')
                {
                    i++;
                    continue;
                }

                return i + 1;
            }

            return sql.Length;
        }

        /// <summary>
        /// Order matters: string is tested before IEnumerable because a string is also enumerable,
        /// so only arrays or lists such as int[] reach the list branch.
        /// </summary>
        private static string ParaLiteral(object valor, string nomeArgumento)
        {
            if (valor == null) { return "NULL"; }
            // Embedded quotes are doubled, so d'agua becomes 'd''agua'.
            if (valor is string texto) { return "'" + texto.Replace("'", "''") + "'"; }
            // Only the date part is written, in invariant yyyy-MM-dd form; the time of day is
            // dropped.
            if (valor is DateTime data) { return "'" + data.ToString("yyyy-MM-dd", CultureInfo.InvariantCulture) + "'"; }
            if (valor is int || valor is long || valor is short || valor is byte)
            {
                return Convert.ToString(valor, CultureInfo.InvariantCulture);
            }
            // The invariant culture keeps the dot separator, so 1.5m becomes 1.5 even under a
            // culture that uses a decimal comma.
            if (valor is decimal dec) { return dec.ToString(CultureInfo.InvariantCulture); }
            if (valor is IEnumerable lista)
            {
                var itens = new List<string>();
                foreach (var item in lista)
                {
                    // Lista com valor nao numerico viraria injecao de SQL.
                    if (!(item is int || item is long || item is short)) { throw new InvalidOperationException($"Lista do argumento :{nomeArgumento} aceita apenas inteiros."); }
                    itens.Add(Convert.ToString(item, CultureInfo.InvariantCulture));
                }
                // An empty list throws instead of producing empty text, while an array {1, 2, 3}
                // becomes 1, 2, 3.
                if (itens.Count == 0) { throw new InvalidOperationException($"Lista vazia para o argumento :{nomeArgumento}."); }
                return string.Join(", ", itens);
            }

            // Any other type, such as double or bool, is rejected rather than converted.
            throw new InvalidOperationException("Tipo nao suportado para o argumento :" + nomeArgumento + ": " + valor.GetType().Name);
        }
    }

    /// <summary>Filtros recebidos do frontend.</summary>
    internal sealed class FiltrosPendentes
    {
        /// <summary>
        /// The array starts empty, so a select that uses :alCodiEmp fails in ParaLiteral until
        /// companies are set.
        /// </summary>
        public int[] Empresas = Array.Empty<int>();
        public DateTime PeriodoInicio;
        public DateTime PeriodoFim;
        public int TipoEvento;
        public string TipoMovimento = "T";
        public DwSelect Dw211150;
        public DwSelect Dw211130;
        public DwSelect Dw112110;
        public long Documento;
        public long TotalConhecido;
    }
}
