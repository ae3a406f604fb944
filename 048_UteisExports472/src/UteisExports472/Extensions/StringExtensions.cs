/*
 * String helpers: one copies a key into a read-only SecureString, the other appends a SQL-style
 * list of table rows.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Security;
using System.Text;
using UteisExports472.Structures;

namespace UteisExports472.Extensions
{
    public static class StringExtensions
    {
        public static SecureString ToSecureString(this string chave)
        {
            var secure = new SecureString();
            foreach (var c in chave)
                secure.AppendChar(c);
            secure.MakeReadOnly();
            return secure;
        }

        public static string AppendTabelas(this string value, List<Tabela> tabelas)
        {
            var sb = new StringBuilder(value);
            // Each table becomes ('name', position) with single quotes doubled; e.g. O'B at index
            // 0 gives ('O''B', 0), and a null conversion gives an empty name.
            var stringTabelas = tabelas.Select((tabela, index) => $"('{(Convert.ToString(tabela) ?? "").Replace("'", "''")}', {index})");

            var values = string.Join(",", stringTabelas);
            sb.AppendLine(values);
            sb.Append(";");

            return sb.ToString();
        }
    }
}
