/*
 * Turns entity objects into SQL text by reflection. Each public property of T0 that carries a
 * DbColumnAttribute becomes a column, and the DbTableAttribute on T0 gives the table. Each Build
 * method walks the properties and lets null or non-null values decide each column's role. It
 * either writes the values into the text through DbColumnAttribute.FormatValue or puts
 * placeholders in the text and stores the values in Parameters. Parameters is shared state that
 * every Build method and PrepareCommand replace, so Insert reads it straight after
 * BuildInsert(true). LoadFromRow goes the other way, copying a DataRow into the properties.
 */
namespace 꽷
{
    using System;
    using System.Collections.Generic;
    using 꽫;
    using ConexoesDBODBC.Sybase;
    using System.Data;
    using System.Reflection;
    using System.ComponentModel;
    using ConexoesDBODBC.Util;
    using atendimento.Solbenor.Contabil.Database.Attributes;

    /// <summary>
    /// T0 must be the deriving class itself, as in EfParametro : DbEntity&lt;EfParametro&gt;,
    /// because properties are found on typeof(T0) but read and written on this; with a mismatched
    /// T0, GetValue throws.
    /// </summary>
    public abstract class DbEntity<T0>: IDbEntity
    {
        public const int DefaultValue = 1;
        /// <summary>
        /// Extra filter text that BuildSelect adds after the column predicates; null or empty adds
        /// nothing.
        /// </summary>
        private string _condition = null;
        /// <summary>
        /// Values matching the placeholders of the last command built. This is null until a Build
        /// method or PrepareCommand runs, and each of them replaces it.
        /// </summary>
        private List<ConexoesDBODBC.Util.PredicateValue> _parameters = null;

        public string Condition
        {
            get { return _condition; }
            set { _condition = value; }
        }

        public List<ConexoesDBODBC.Util.PredicateValue> Parameters
        {
            get { return _parameters; }
            set { _parameters = value; }
        }

        /// <summary>
        /// Reads the Description of a Separator member, so And gives " AND " and Comma gives ", ";
        /// a member without one falls back to its own name.
        /// </summary>
        protected static string GetSeparatorText(Separator separator)
        {
            DescriptionAttribute[] descriptions = (DescriptionAttribute[])typeof(Separator).GetField(separator.ToString()).GetCustomAttributes(typeof(DescriptionAttribute), false);
            if (descriptions == null || descriptions.Length == 0)
            {
                return separator.ToString();
            }
            else
            {
                return descriptions[0].Description;
            }
        }

        protected string GetTableName()
        {
            // GetCustomAttribute returns null when T0 has no DbTableAttribute, and reading Name
            // then throws NullReferenceException; an empty name throws NotImplementedException
            // naming the type.
            DbTableAttribute table = (DbTableAttribute)Attribute.GetCustomAttribute(typeof(T0), typeof(DbTableAttribute));
            if (string.IsNullOrEmpty(table.Name))
            {
                throw new NotImplementedException(a.gv.꽜꾀() + typeof(T0).ToString());
            }
            else
            {
                return table.Name;
            }
        }

        /// <summary>
        /// The property argument is used only to name the property in the exception text.
        /// </summary>
        protected string GetColumnName(DbColumnAttribute column, PropertyInfo property)
        {
            if (string.IsNullOrEmpty(column.Name))
            {
                throw new NotImplementedException(a.gv.꽜꽺() + property.Name);
            }
            else
            {
                return column.Name;
            }
        }

        /// <summary>
        /// Grows clause in place. The first piece gets a.gv.꽵() before it instead of a separator,
        /// and each later piece gets the separator text; both are joined to the piece through the
        /// a.gv.꼘꽤() format.
        /// </summary>
        protected static void AppendClause(ref string clause, Separator separator, string text)
        {
            clause = clause + string.Format(a.gv.꼘꽤(), string.IsNullOrEmpty(clause) ? a.gv.꽵() : GetSeparatorText(separator), text);
        }

        /// <summary>
        /// True only for a closed DbField&lt;X&gt;; such properties are always treated as selected
        /// columns whose value is loaded through IDbField.
        /// </summary>
        private bool IsFieldType(System.Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(DbField<>);
        }

        /// <summary>
        /// Gives each DbField property a new instance, so BuildSelect and LoadFromRow can call
        /// IDbField members on it without a null check; other properties keep their initializers.
        /// </summary>
        public DbEntity()
        {
            foreach (PropertyInfo property in typeof(T0).GetProperties())
            {
                if (IsFieldType(property.PropertyType))
                {
                    property.SetValue(this, Activator.CreateInstance(property.PropertyType));
                }
            }
        }

        /// <summary>
        /// A property's value picks its role: null, or any DbField, puts the column in the select
        /// list, and any other value becomes a filter built by BuildPredicate. For a new
        /// EfParametro, InicioEfetivo is null and is selected, while CodigoEmpresa holds 0, never
        /// null for a long, and so becomes a filter on CODI_EMP with value 0.
        /// </summary>
        public virtual string BuildSelect(bool useParameters = false)
        {
            string columns = string.Empty;
            string conditions = string.Empty;
            string predicate = string.Empty;
            List<ConexoesDBODBC.Util.PredicateValue> parameters = new List<ConexoesDBODBC.Util.PredicateValue>();

            foreach (PropertyInfo property in typeof(T0).GetProperties())
            {
                DbColumnAttribute column = (DbColumnAttribute)Attribute.GetCustomAttribute(property, typeof(DbColumnAttribute));
                if (column != null)
                {
                    object value = property.GetValue(this, null);
                    bool isField = IsFieldType(property.PropertyType);

                    if (value == null || isField)
                    {
                        // A DbField supplies its own Format; plain columns use a.gv.꽜꼞(). Either
                        // way the column name is the only format argument.
                        string format = isField ? (value as IDbField).꽀() : a.gv.꽜꼞();
                        AppendClause(ref columns, Separator.Comma, string.Format(format, GetColumnName(column, property)));
                    }
                    else
                    {
                        if (!useParameters)
                        {
                            AppendClause(ref conditions, Separator.And, column.BuildPredicate(GetColumnName(column, property), value));
                        }
                        else
                        {
                            predicate = string.Empty;
                            // The value goes into parameters and only the placeholder predicate
                            // goes into the text, in the same order, so the n-th placeholder
                            // matches the n-th parameter.
                            parameters.Add(column.CreatePredicateParameter(GetColumnName(column, property), value, ref predicate));
                            AppendClause(ref conditions, Separator.And, predicate);
                        } 
                    }
                }
            }
            // With no null or DbField property, the select list falls back to a.gv.꼛().
            columns = string.IsNullOrEmpty(columns) ? a.gv.꼛() : columns;
            // Condition is joined after the property filters with the a.gv.꼻꾕() prefix, even when
            // there are no property filters; the whole condition part is then prefixed by
            // a.gv.꽷꽼() only if it is non-empty.
            conditions = conditions + (string.IsNullOrEmpty(this.Condition) ? a.gv.꽵() : a.gv.꼻꾕() + this.Condition);
            conditions = string.IsNullOrEmpty(conditions) ? a.gv.꽵() : a.gv.꽷꽼() + conditions;
            Parameters = parameters;
            // Parameters is set here even without useParameters, so after a literal build it holds
            // an empty list.
            return string.Format(a.gv.꽜꼢(), columns, GetTableName(), conditions);
        }

        /// <summary>
        /// Null properties are left out entirely, while value-typed properties are never null and
        /// are always written. With useParameters, the values go to Parameters in the same order as
        /// their placeholders.
        /// </summary>
        public virtual string BuildInsert(bool useParameters = false)
        {
            string columns = string.Empty;
            string values = string.Empty;
            string placeholder = string.Empty;
            List<ConexoesDBODBC.Util.PredicateValue> parameters = new List<ConexoesDBODBC.Util.PredicateValue>();

            foreach (PropertyInfo property in typeof(T0).GetProperties())
            {
                DbColumnAttribute column = (DbColumnAttribute)Attribute.GetCustomAttribute(property, typeof(DbColumnAttribute));
                if (column != null)
                {
                    object value = property.GetValue(this, null);
                    if (value != null)
                    {
                        AppendClause(ref columns, Separator.Comma, GetColumnName(column, property));
                        if (!useParameters)
                        {
                            AppendClause(ref values, Separator.Comma, column.FormatValue(value));
                        }
                        else
                        {
                            placeholder = string.Empty;
                            parameters.Add(column.CreateValueParameter(GetColumnName(column, property), value, ref placeholder));
                            AppendClause(ref values, Separator.Comma, placeholder);
                        }
                    }
                }
            }
            
            Parameters = parameters;
            return string.Format(a.gv.꽜꾏(), GetTableName(), columns, values);
        }

        /// <summary>
        /// Non-null key columns (Property PrimaryKey) become the conditions, and the other non-null
        /// columns become the assignments; includeKeys adds the keys to the assignments too. Null
        /// columns are neither assigned nor used as keys.
        /// </summary>
        public virtual string BuildUpdate(bool includeKeys = false, bool useParameters = false)
        {
            string assignments = string.Empty;
            string conditions = string.Empty;
            string predicate = string.Empty;
            string formatted = string.Empty;
            List<ConexoesDBODBC.Util.PredicateValue> parameters = new List<ConexoesDBODBC.Util.PredicateValue>();

            foreach (PropertyInfo property in typeof(T0).GetProperties())
            {
                DbColumnAttribute column = (DbColumnAttribute)Attribute.GetCustomAttribute(property, typeof(DbColumnAttribute));
                if (column != null)
                {
                    object value = property.GetValue(this, null);
                    if (value != null)
                    {
                        if (!useParameters)
                        {
                            // The same BuildPredicate text serves as both condition and
                            // assignment, so both clauses share one format.
                            formatted = column.BuildPredicate(GetColumnName(column, property), value);
                            if (column.Property == DbProperty.PrimaryKey)
                            {
                                AppendClause(ref conditions, Separator.And, formatted);
                            }
                            if (!(column.Property == DbProperty.PrimaryKey) || includeKeys)
                            {
                                AppendClause(ref assignments, Separator.Comma, formatted);
                            }
                        }
                        else
                        {
                            if (column.Property == DbProperty.PrimaryKey)
                            {
                                predicate = string.Empty;
                                parameters.Add(column.CreatePredicateParameter(GetColumnName(column, property), value, ref predicate));
                                AppendClause(ref conditions, Separator.And, predicate);
                            }
                            // With includeKeys, a key column gets two placeholders and two entries
                            // in parameters under the same column name, one for each clause.
                            if (!(column.Property == DbProperty.PrimaryKey) || includeKeys)
                            {
                                predicate = string.Empty;
                                parameters.Add(column.CreatePredicateParameter(GetColumnName(column, property), value, ref predicate));
                                AppendClause(ref assignments, Separator.Comma, predicate);
                            }
                        }
                    }
                }
            }

            Parameters = parameters;
            return string.Format(a.gv.꽜꽈(), GetTableName(), assignments, conditions);
        }
        
        /// <summary>
        /// properties is a flag mask: a column is used when every bit of its Property is also set
        /// in the mask, and only non-null values become conditions. With no matching non-null
        /// column, the conditions text stays empty.
        /// </summary>
        public virtual string BuildDelete(DbProperty properties = DbProperty.PrimaryKey, bool useParameters = false)
        {
            string conditions = string.Empty;
            string predicate = string.Empty;
            List<ConexoesDBODBC.Util.PredicateValue> parameters = new List<ConexoesDBODBC.Util.PredicateValue>();
           
            foreach (PropertyInfo property in typeof(T0).GetProperties())
            {
                DbColumnAttribute column = (DbColumnAttribute)Attribute.GetCustomAttribute(property, typeof(DbColumnAttribute));
                if (column != null && (properties & column.Property) == column.Property)
                {
                    object value = property.GetValue(this, null);
                    if (value != null)
                    {
                        if (!useParameters)
                        {
                            AppendClause(ref conditions, Separator.And, column.BuildPredicate(GetColumnName(column, property), value));
                        }
                        else
                        {
                            predicate = string.Empty;
                            parameters.Add(column.CreatePredicateParameter(GetColumnName(column, property), value, ref predicate));
                            AppendClause(ref conditions, Separator.And, predicate);
                        }
                    }
                }
            }
            Parameters = parameters;
            return string.Format(a.gv.꽜꾓(), GetTableName(), conditions);
        }

        /// <summary>
        /// Enums are parsed from text only under a Nullable type; a DBNull becomes null, in an enum
        /// column too. A plain non-nullable type is returned unchanged.
        /// </summary>
        private object ConvertValue(System.Type type, object value)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(System.Nullable<>))
            {
                System.Type underlyingType = System.Nullable.GetUnderlyingType(type);
                if (underlyingType.IsEnum && !(value is DBNull))
                {
                    // Enum.Parse ignores case here and also accepts numeric text, so a stored "2"
                    // gives the member with value 2; unknown text throws ArgumentException.
                    value = Enum.Parse(underlyingType, value.ToString(), true);
                }
                else if (value is DBNull)
                {
                    value = null;
                } 
            }
            return value;
        }

        /// <summary>
        /// Only properties that are still null, or are DbField wrappers, are filled. Values already
        /// set are kept, and non-nullable properties such as EfParametro.CodigoEmpresa are skipped.
        /// Columns are found by name; a name missing from the table gives index -1 and the property
        /// is left alone.
        /// </summary>
        public virtual void LoadFromRow(System.Data.DataRow row)
        {
            foreach (PropertyInfo property in typeof(T0).GetProperties())
            {
                DbColumnAttribute column = (DbColumnAttribute)Attribute.GetCustomAttribute(property, typeof(DbColumnAttribute));
                if (column != null)
                {
                    object current = property.GetValue(this, null);
                    bool isField = IsFieldType(property.PropertyType);

                    if (current == null || isField)
                    {
                        int index = row.Table.Columns.IndexOf(GetColumnName(column, property));
                        if (index >= 0 && index <= row.ItemArray.Length)
                        {
                            object value = ConvertValue(property.PropertyType, row[index]);
                            // ConvertValue turns DBNull into null only for Nullable types; this
                            // check covers reference types such as string.
                            if (value != null && value.Equals(DBNull.Value))
                            {
                                value = null;
                            }
                            // A DbField is filled through IDbField, where DbField.SetValue casts
                            // the object to its type parameter.
                            if (isField)
                            {
                                (current as IDbField).꽀(value);
                            }
                            else
                            {
                                property.SetValue(this, value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each column's token, built from the a.gv.꽾꽀() format and the column name, with
        /// the formatted value. Every column is written, and a null value becomes FormatValue's
        /// null text; tokens absent from command leave it unchanged.
        /// </summary>
        public string FillCommand(string command)
        {
            foreach (PropertyInfo property in typeof(T0).GetProperties())
            {
                DbColumnAttribute column = (DbColumnAttribute)Attribute.GetCustomAttribute(property, typeof(DbColumnAttribute));
                if (column != null)
                {
                    object value = property.GetValue(this, null);
                    string token = string.Format(a.gv.꽾꽀(), GetColumnName(column, property));
                    command = command.Replace(token, column.FormatValue(value));
                }
            }
            return command;
        }

        /// <summary>
        /// Like FillCommand, but puts the a.gv.꽇꽴() text in place of each token and records one
        /// PredicateValue per column, null values included, in property order; Parameters is
        /// replaced.
        /// </summary>
        public string PrepareCommand(string command)
        {
            List<ConexoesDBODBC.Util.PredicateValue> parameters = new List<ConexoesDBODBC.Util.PredicateValue>();
            foreach (PropertyInfo property in typeof(T0).GetProperties())
            {
                DbColumnAttribute column = (DbColumnAttribute)Attribute.GetCustomAttribute(property, typeof(DbColumnAttribute));
                if (column != null)
                {
                    object value = property.GetValue(this, null);
                    string token = string.Format(a.gv.꽾꽀(), GetColumnName(column, property));
                    command = command.Replace(token, a.gv.꽇꽴());
                    parameters.Add(new PredicateValue(GetColumnName(column, property), value));
                }
            }
            Parameters = parameters;
            return command;
        }

        /// <summary>
        /// The insert of this record as SQL text with its values written in (the GarveLia sync
        /// entities name their target table): by default into the entity's own table; with
        /// correcaoCase the column names go in double quotes, for a target whose names are case
        /// sensitive.
        /// </summary>
        public virtual string GerarSql(bool correcaoCase = false)
        {
            return correcaoCase ? this.InserirRegistroCorrecaoCaseSensitive(this.GetTableName()) : this.InserirRegistro(this.GetTableName());
        }

        /// <summary>
        /// INSERT INTO tabela (columns) VALUES (values) for the record's non-null columns, each
        /// value formatted by its column (DbColumnAttribute.FormatValue).
        /// </summary>
        protected string InserirRegistro(string tabela)
        {
            return this.MontarInsertLiteral(tabela, false);
        }

        /// <summary>The same insert with the column names in double quotes.</summary>
        protected string InserirRegistroCorrecaoCaseSensitive(string tabela)
        {
            return this.MontarInsertLiteral(tabela, true);
        }

        /// <summary>
        /// Example: an EfParametro with CodigoEmpresa 5 and InicioEfetivo null lists only CODI_EMP,
        /// with value "5" from the Number branch; with aspas the name is written in double quotes.
        /// If no property is non-null, both lists stay empty.
        /// </summary>
        private string MontarInsertLiteral(string tabela, bool aspas)
        {
            string columns = string.Empty;
            string values = string.Empty;
            foreach (PropertyInfo property in typeof(T0).GetProperties())
            {
                DbColumnAttribute column = (DbColumnAttribute)Attribute.GetCustomAttribute(property, typeof(DbColumnAttribute));
                if (column != null)
                {
                    object value = property.GetValue(this, null);
                    if (value != null)
                    {
                        string name = GetColumnName(column, property);
                        AppendClause(ref columns, Separator.Comma, aspas ? "\"" + name + "\"" : name);
                        AppendClause(ref values, Separator.Comma, column.FormatValue(value));
                    }
                }
            }
            return "INSERT INTO " + tabela + " (" + columns + ") VALUES (" + values + ")";
        }

        /// <summary>
        /// Calls BuildInsert(true) to refresh Parameters and then binds them in order, so an
        /// override of BuildInsert must leave Parameters matching its placeholders, as
        /// GarveLiaNotificacao does through PrepareCommand. Any ExecuteCommand result of zero or
        /// more counts as success.
        /// </summary>
        public virtual bool Insert(MultiConexaoSybase connection)
        {
            ODBCManager manager = new ODBCManager()
            {
                CommandModel = BuildInsert(true).ToString()
            };
            Parameters.ForEach(parameter => manager.AddArgumentsValue(parameter.Predicate, parameter.Value));
            return connection.ExecuteCommand(manager, false) >= 0;
        }

        protected enum Separator
        {
            [Description(" AND ")]
            And = 0,
            [Description(", ")]
            Comma = 1,
        }
    }
}
