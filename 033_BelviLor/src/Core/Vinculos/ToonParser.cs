using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace BelviLor.Core.Vinculos
{
    /// <summary>
    /// Leitor dos arquivos TOON de contas e planos. Cada bloco tabular "nome[N]{campo1,campo2}:"
    /// vira uma tabela com uma linha por registro; pares "chave: valor" fora de bloco vão para a
    /// única linha da tabela do objeto em que estão (sem nome na raiz, com o nome da chave num
    /// objeto aninhado). Valores: texto (aspas opcionais), inteiro (long), decimal, true/false, null.
    /// </summary>
    public static class ToonParser
    {
        public sealed class ToonTable
        {
            public string Name { get; set; }
            public List<Dictionary<string, object>> Rows { get; } = new List<Dictionary<string, object>>();
        }

        private static readonly Regex ArrayHeaderRegex = new Regex(
            @"^(?<name>[^\[\]{}:]*)\[#?(?<count>\d+)(?<delim>[|\t])?\](?:\{(?<fields>[^}]*)\})?:\s*(?<rest>.*)$", RegexOptions.Compiled);
        private static readonly Regex KeyValueRegex = new Regex(@"^(?<key>""(?:[^""\\]|\\.)*""|[^:]+):\s*(?<value>.*)$", RegexOptions.Compiled);

        public static List<ToonTable> ParseFile(string path)
        {
            return Parse(File.ReadAllText(path, Encoding.UTF8));
        }

        public static List<ToonTable> Parse(string text)
        {
            var root = new ToonTable { Name = string.Empty };
            root.Rows.Add(new Dictionary<string, object>(StringComparer.Ordinal));
            var tables = new List<ToonTable>();
            var objects = new Stack<KeyValuePair<int, Dictionary<string, object>>>();
            ToonTable tabular = null;
            string[] fields = null;
            char delimiter = ',';
            int blockIndent = -1;

            foreach (var rawLine in (text ?? string.Empty).Replace("\r\n", "\n").Split('\n'))
            {
                if (string.IsNullOrWhiteSpace(rawLine)) continue;
                int indent = rawLine.Length - rawLine.TrimStart(' ').Length;
                string line = rawLine.Trim();

                // Linhas mais recuadas que o cabeçalho pertencem ao bloco aberto (registros, ou itens de lista ignorados).
                if (blockIndent >= 0 && indent > blockIndent)
                {
                    if (tabular != null)
                    {
                        var values = SplitValues(line, delimiter);
                        var row = new Dictionary<string, object>(StringComparer.Ordinal);
                        for (int i = 0; i < fields.Length && i < values.Count; i++)
                            row[fields[i]] = ParseValue(values[i]);
                        tabular.Rows.Add(row);
                    }
                    continue;
                }
                blockIndent = -1;
                tabular = null;

                while (objects.Count > 0 && objects.Peek().Key >= indent) objects.Pop();
                var current = objects.Count > 0 ? objects.Peek().Value : root.Rows[0];

                var header = ArrayHeaderRegex.Match(line);
                if (header.Success)
                {
                    string name = Unquote(header.Groups["name"].Value.Trim());
                    delimiter = header.Groups["delim"].Success ? header.Groups["delim"].Value[0] : ',';
                    blockIndent = indent;
                    if (header.Groups["fields"].Success)
                    {
                        fields = SplitValues(header.Groups["fields"].Value, delimiter).ConvertAll(Unquote).ToArray();
                        tabular = new ToonTable { Name = name };
                        tables.Add(tabular);
                    }
                    else if (header.Groups["rest"].Value.Length > 0)
                    {
                        current[name] = SplitValues(header.Groups["rest"].Value, delimiter).ConvertAll(ParseValue);
                    }
                    continue;
                }

                var pair = KeyValueRegex.Match(line);
                if (!pair.Success) continue;
                string key = Unquote(pair.Groups["key"].Value.Trim());
                if (pair.Groups["value"].Value.Length == 0)
                {
                    var nested = new ToonTable { Name = key };
                    nested.Rows.Add(new Dictionary<string, object>(StringComparer.Ordinal));
                    tables.Add(nested);
                    objects.Push(new KeyValuePair<int, Dictionary<string, object>>(indent, nested.Rows[0]));
                }
                else
                {
                    current[key] = ParseValue(pair.Groups["value"].Value);
                }
            }

            if (root.Rows[0].Count > 0) tables.Insert(0, root);
            return tables;
        }

        private static List<string> SplitValues(string line, char delimiter)
        {
            var values = new List<string>();
            var sb = new StringBuilder();
            bool quoted = false;
            for (int i = 0; i < line.Length; i++)
            {
                char c = line[i];
                if (c == '\\' && quoted && i + 1 < line.Length) { sb.Append(c).Append(line[++i]); continue; }
                if (c == '"') quoted = !quoted;
                if (c == delimiter && !quoted) { values.Add(sb.ToString().Trim()); sb.Clear(); continue; }
                sb.Append(c);
            }
            values.Add(sb.ToString().Trim());
            return values;
        }

        private static object ParseValue(string token)
        {
            token = token.Trim();
            if (token.Length >= 2 && token[0] == '"' && token[token.Length - 1] == '"') return Unquote(token);
            if (token == "null") return null;
            if (token == "true") return true;
            if (token == "false") return false;
            if (Regex.IsMatch(token, @"^-?\d+$") && long.TryParse(token, NumberStyles.Integer, CultureInfo.InvariantCulture, out long integer))
                return integer;
            if (Regex.IsMatch(token, @"^-?\d+\.\d+$") && decimal.TryParse(token, NumberStyles.Number, CultureInfo.InvariantCulture, out decimal number))
                return number;
            return token;
        }

        private static string Unquote(string token)
        {
            if (token.Length < 2 || token[0] != '"' || token[token.Length - 1] != '"') return token;
            var sb = new StringBuilder();
            for (int i = 1; i < token.Length - 1; i++)
            {
                char c = token[i];
                if (c == '\\' && i + 1 < token.Length - 1)
                {
                    char e = token[++i];
                    sb.Append(e == 'n' ? '\n' : e == 'r' ? '\r' : e == 't' ? '\t' : e);
                }
                else sb.Append(c);
            }
            return sb.ToString();
        }
    }
}
