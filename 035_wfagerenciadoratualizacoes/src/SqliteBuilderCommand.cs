/*
 * Assembles SQLite INSERT and UPDATE commands from a table list, an ordered list of column/value
 * pairs and an optional WHERE text. The SQL text and the parameters are built in separate passes
 * over Values, and both number the values @values1, @values2 and so on in list order, which is
 * what makes each placeholder match its parameter. Table names, column names and the WHERE text
 * are written into the SQL as they are; only the values travel as parameters.
 */
using System;
using System.Collections.Generic;
using System.Data.SQLite;
using System.Linq;

namespace wfa_gerenciador_atualizacoes
{
    public class SqliteBuilderCommand
    {
        /// <summary>
        /// Both formats put the WHERE text at the end; String.Format writes a null ClausulaWhere as
        /// nothing.
        /// </summary>
        private const string INSERT_FORMAT = "INSERT INTO {0} ({1}) VALUES ({2}) {3}";
        private const string UPDATE_FORMAT = "UPDATE {0} SET {1} {2}";

        private string clausulaWhere;

        public List<string> Table { get; set; }
        public List<ColumnValues> Values { get; set; }
        public Method MethodCommand { get; set; }

        /// <summary>
        /// A value rejected by Utils.IsSecure is refused with an ArgumentException and the previous
        /// value is kept.
        /// </summary>
        public string ClausulaWhere
        {
            get
            {
                // Null until set, which produces a command with no WHERE clause.
                return clausulaWhere;
            }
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
            Table = new List<string>();
            Values = new List<ColumnValues>();
            MethodCommand = method;
        }

        /// <summary>
        /// The SQL text depends on MethodCommand, not on which of GetInsert and GetUpdate is
        /// called, so both give the same command for the same builder.
        /// </summary>
        public SQLiteCommand GetInsert(SQLiteConnection conn)
        {
            SQLiteCommand sQLiteCommand = new SQLiteCommand(conn);
            int count = 0;

            sQLiteCommand.CommandText = BuilderSelectString();

            foreach (var item in Values)
            {
                // Numbering starts at 1 and follows Values order, the same as BuilderValuesString
                // and BuilderUpdateValues.
                sQLiteCommand.Parameters.AddWithValue(string.Format("@values{0}", ++count), item.Value);
            }

            return sQLiteCommand;
        }

        public SQLiteCommand GetUpdate(SQLiteConnection conn)
        {
            SQLiteCommand sQLiteCommand = new SQLiteCommand(conn);
            int count = 0;

            sQLiteCommand.CommandText = BuilderSelectString();

            foreach (var item in Values)
            {
                sQLiteCommand.Parameters.AddWithValue(string.Format("@values{0}", ++count), item.Value);
            }

            return sQLiteCommand;
        }

        private string BuilderValuesString()
        {
            int count = 0;
            var valuesStr = new List<string>();
            Values.ForEach(x => valuesStr.Add(string.Format("@values{0}", ++count)));

            return String.Join(",", valuesStr);
        }

        private string BuilderColumnString()
        {
            var clStr = new List<string>();
            Values.ForEach(x => clStr.Add(x.Column));

            return String.Join(",", clStr);
        }

        /// <summary>
        /// Several tables are joined with commas.
        /// </summary>
        private string BuilderTablesString()
        {
            return String.Join(",", Table);
        }

        /// <summary>
        /// DELETE, SELECT and any other method give an empty command text.
        /// </summary>
        private string BuilderSelectString()
        {
            string select = string.Empty;
            switch (MethodCommand)
            {
                case Method.INSERT:
                    select = String.Format(INSERT_FORMAT, BuilderTablesString(), BuilderColumnString(), BuilderValuesString(), ClausulaWhere);
                    break;

                case Method.UPDATE:
                    select = String.Format(UPDATE_FORMAT, BuilderTablesString(), BuilderUpdateValues(), ClausulaWhere);
                    break;

                case Method.DELETE:
                    break;

                case Method.SELECT:
                    break;

                default:
                    break;
            }

            return select;
        }

        private string BuilderUpdateValues()
        {
            int count = 0;
            var valuesStr = new List<string>();
            foreach (var item in Values)
            {
                valuesStr.Add(string.Format("{0}=@values{1}", item.Column, ++count));
            }

            return String.Join(",", valuesStr);
        }

        public enum Method
        {
            INSERT,
            UPDATE,
            DELETE,
            SELECT
        }

    }
}
