/*
 * Builds parameterised SQLite INSERT or UPDATE commands from a table list and column/value pairs.
 * Each value becomes a parameter @values1, @values2… in list order, and the column text, parameter
 * names and command parameters are produced by separate passes that number them the same way.
 * Table and column names and the WHERE text go into the SQL as text; only the values are
 * parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;

namespace ServicoGerenciadorAtualizacao
{
    public class SqliteBuilderCommand
    {
        /// <summary>
        /// Raw WHERE text appended after the SET or VALUES part; when never set it is null and
        /// formats as nothing.
        /// </summary>
        private string clausulaWhere;

        private const string INSERT_FORMAT = "INSERT INTO {0} ({1}) VALUES ({2}) {3}";
        private const string UPDATE_FORMAT = "UPDATE {0} SET {1} {2}";

        public List<string> Table { get; set; }
        public List<ColumnValues> Values { get; set; }

        public Method MethodCommand { get; set; }

        /// <summary>
        /// A WHERE text that contains ';' is rejected with an ArgumentException and the previous
        /// value is kept.
        /// </summary>
        public string ClausulaWhere
        {
            get { return clausulaWhere; }
            set
            {
                if (Utils.IsSecure(value, Utils.REGEX_SQLINJECT))
                {
                    clausulaWhere = value;
                }
                else
                {
                    throw new ArgumentException("Invalid WHERE clause.", "value");
                }
            }
        }

        public SqliteBuilderCommand(Method method)
        {
            this.Table = new List<string>();
            this.Values = new List<ColumnValues>();
            this.MethodCommand = method;
        }

        /// <summary>
        /// Builds the text from MethodCommand, not from this method's name, so GetInsert and
        /// GetUpdate give the same command for the same builder.
        /// </summary>
        public SQLiteCommand GetInsert(SQLiteConnection conn)
        {
            var cmd = new SQLiteCommand(conn);
            int i = 0;
            cmd.CommandText = this.BuilderSelectString();
            foreach (var value in Values)
            {
                // Numbering starts at 1 and follows Values order, matching BuilderValuesString and
                // BuilderUpdateValues, so each placeholder gets its own value.
                cmd.Parameters.AddWithValue(string.Format("@values{0}", ++i), value.Value);
            }
            return cmd;
        }

        public SQLiteCommand GetUpdate(SQLiteConnection conn)
        {
            var cmd = new SQLiteCommand(conn);
            int i = 0;
            cmd.CommandText = this.BuilderSelectString();
            foreach (var value in Values)
            {
                cmd.Parameters.AddWithValue(string.Format("@values{0}", ++i), value.Value);
            }
            return cmd;
        }

        private string BuilderValuesString()
        {
            var count = 0;
            var valList = new List<string>();
            // For two values this gives "@values1,@values2".
            Values.ForEach(x => valList.Add(string.Format("@values{0}", ++count)));
            return string.Join(",", valList);
        }

        private string BuilderColumnString()
        {
            var columnList = new List<string>();
            Values.ForEach(x => columnList.Add(x.Column));
            return string.Join(",", columnList);
        }

        private string BuilderTablesString()
        {
            // Several tables are joined with commas into one string.
            return string.Join(",", Table);
        }

        /// <summary>
        /// Only INSERT and UPDATE produce SQL; DELETE and SELECT leave an empty command text.
        /// </summary>
        private string BuilderSelectString()
        {
            var q = string.Empty;
            switch (MethodCommand)
            {
                case Method.INSERT:
                    q = string.Format(INSERT_FORMAT, BuilderTablesString(), BuilderColumnString(), BuilderValuesString(), ClausulaWhere);
                    break;
                case Method.UPDATE:
                    // With table atualizacoes_controle and one pair verificar_agora=0 this gives
                    // "UPDATE atualizacoes_controle SET verificar_agora=@values1 " plus the WHERE
                    // text.
                    q = string.Format(UPDATE_FORMAT, BuilderTablesString(), BuilderUpdateValues(), ClausulaWhere);
                    break;
                default:
                    break;
            }
            return q;
        }

        private string BuilderUpdateValues()
        {
            int count = 0;
            var list = new List<string>();
            Values.ForEach(x => list.Add(string.Format("{0}=@values{1}", x.Column, ++count)));
            return string.Join(",", list);
        }

        public enum Method
        {
            INSERT,
            UPDATE,
            DELETE,
            SELECT
        }
    }


    /// <summary>
    /// One column name and the value bound to its parameter.
    /// </summary>
    public class ColumnValues
    {
        public string Column { get; set; }
        public object Value { get; set; }
    }

}
