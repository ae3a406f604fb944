/*
 * Attribute that maps a property to a database column and renders a value as SQL literal text for
 * use in predicates. The format comes from CustomFormat when set, otherwise from the column's
 * DbType.
 */
namespace atendimento.Solbenor.Contabil.Database.Attributes
{
    using System;

    [AttributeUsage(AttributeTargets.Property)]
    public class DbColumnAttribute : DbAttribute
    {
        private readonly DbType Type;

        #region Opcionais

        public string CustomFormat
        {
            get;
            set;
        }

        public DbProperty Property
        {
            get;
            set;
        }

        #endregion

        /// <summary>
        /// A null or empty dbName throws NotImplementedException. Property defaults to
        /// SimpleColumn, and a named Property argument in the usage replaces it after the
        /// constructor runs.
        /// </summary>
        public DbColumnAttribute(DbType type, string dbName)
            : base(dbName)
        {
            if (string.IsNullOrEmpty(dbName))
            {
                throw new NotImplementedException();
            }

            Type = type;
            Property = DbProperty.SimpleColumn;
        }

        /// <summary>
        /// Renders a value as literal text. Null becomes the text null. A String is quoted with
        /// inner quotes doubled, so O'Neil gives 'O''Neil'. A Date gives '2020-01-31'. CustomFormat
        /// takes precedence over every type, including String, and then no quote doubling happens.
        /// </summary>
        public string GetValueAsString(object value)
        {
            if (value == null)
            {
                return "null";
            }

            string format = string.Empty;

            if (!string.IsNullOrEmpty(CustomFormat))
            {
                format = CustomFormat;
            }
            else
            {
                switch (Type)
                {
                    case DbType.DateTime:
                        format = "'{0:yyyy-MM-dd HH:mm:ss}'";
                        break;

                    case DbType.Date:
                        format = "'{0:yyyy-MM-dd}'";
                        break;

                    case DbType.String:
                        return string.Format("'{0}'", value.ToString().Replace("'", "''"));

                    case DbType.Number:
                        // Convert.ToInt32 rounds a fractional value half to even, so 6.5 gives 6
                        // and 7.5 gives 8.
                        return Convert.ToInt32(value).ToString();

                    case DbType.Guid:
                        // Removes the hyphens from the GUID's standard text and prefixes 0x,
                        // producing a hex literal.
                        return "0x" + value.ToString().Replace("-","");

                    case DbType.Custom:
                        return value.ToString();

                    default:
                        throw new ArgumentException("Tipo não definido.");
                }
            }

            return string.Format(format, value);
        }

        /// <summary>
        /// For example, GetPredicate("STATUS", 1) on a Number column gives STATUS = 1, and a null
        /// value gives STATUS = null.
        /// </summary>
        public string GetPredicate(string columnName, object value)
        {
            string format = "{0} = {1}";
            string valueAsString = GetValueAsString(value);
            format = string.Format(format, columnName, valueAsString);
            return format;
        }
    }
}
