/*
 * Builds SQL text and fills properties by reflection over T's properties marked with
 * DbColumnAttribute and the DbTableAttribute on T. Whether a property's value is null decides its
 * role. In SELECT, null properties become selected columns and non-null ones become WHERE
 * predicates. INSERT, UPDATE and DELETE use only non-null properties, and ReadDataRow fills from a
 * row the properties SELECT would have listed. Properties of type DbColumn<> are created in the
 * constructor, and SELECT and ReadDataRow handle them through IDbColumn.
 */
using System;
using System.Data;
using System.Reflection;
using atendimento.Solbenor.Contabil.Database.Attributes;
using atendimento.Solbenor.Contabil.Database.Interfaces;

namespace atendimento.Solbenor.Contabil.Database
{
    public abstract class BaseDao<T> : IBaseDao
    {
        public const int CHAVE_UNICA = 1;

        /// <summary>
        /// The Description text of each member is the separator that GetEnumDescription returns for
        /// ConcatStatement.
        /// </summary>
        protected enum Separator
        {
            [System.ComponentModel.Description(" AND ")] And,
            [System.ComponentModel.Description(", ")] Comma
        }

        /// <summary>
        /// GetSelectSQL appends this after one space, with no AND. It must carry its own connector
        /// when other predicates exist; when none exist, it becomes the whole WHERE clause.
        /// </summary>
        public string AdditionalWhereExpression
        { get; set; }

        /// <summary>
        /// Falls back to the member name when no DescriptionAttribute is present.
        /// </summary>
        protected static string GetEnumDescription(Separator value)
        {
            FieldInfo fieldInfo = typeof(Separator).GetField(value.ToString());
            System.ComponentModel.DescriptionAttribute[] attributes = (System.ComponentModel.DescriptionAttribute[])fieldInfo.GetCustomAttributes(typeof(System.ComponentModel.DescriptionAttribute), false);

            return (attributes != null && attributes.Length > 0) ? attributes[0].Description : value.ToString();
        }

        /// <summary>
        /// T must carry DbTableAttribute. Otherwise tablel is null and reading DbName throws
        /// NullReferenceException.
        /// </summary>
        protected string GetTableName()
        {
            DbTableAttribute tablel = (DbTableAttribute)Attribute.GetCustomAttribute(typeof(T), typeof(DbTableAttribute));
            if (string.IsNullOrEmpty(tablel.DbName))
            {
                throw new NotImplementedException("GetTableName(), DbName não definido para: " + typeof(T).ToString());
            }
            return tablel.DbName;
        }

        protected string GetColumnName(DbColumnAttribute dbColumn, PropertyInfo propertyInfo)
        {
            if (string.IsNullOrEmpty(dbColumn.DbName))
            {
                throw new NotImplementedException("GetColumnName(), DbName não definido para: " + propertyInfo.Name);
            }
            return dbColumn.DbName;
        }

        /// <summary>
        /// The separator is added only when the existing text is non-empty. For example, "" plus
        /// "A" gives "A", and adding "B" with Comma then gives "A, B".
        /// </summary>
        protected static void ConcatStatement(ref string existingStatement, Separator separator, string newStatement)
        {
            existingStatement += string.Format("{0}{1}", string.IsNullOrEmpty(existingStatement) ? "" : GetEnumDescription(separator), newStatement);
        }

        /// <summary>
        /// True only for a constructed DbColumn&lt;X&gt; type, never for other generics such as
        /// Nullable&lt;&gt;.
        /// </summary>
        private bool IsDbColumType(Type type)
        {
            return type.IsGenericType && type.GetGenericTypeDefinition() == typeof(DbColumn<>);
        }

        /// <summary>
        /// Reflection runs over T but sets values on this, so the derived class must be T itself,
        /// as in Foo : BaseDao&lt;Foo&gt;. Each DbColumn&lt;&gt; property gets a fresh instance
        /// from its parameterless constructor, so later reflection finds non-null wrappers.
        /// </summary>
        public BaseDao()
        {
            foreach (var propertyInfo in typeof(T).GetProperties())
                if (IsDbColumType(propertyInfo.PropertyType))
                    propertyInfo.SetValue(this, Activator.CreateInstance(propertyInfo.PropertyType), null);
        }

        /// <summary>
        /// A non-nullable property such as an int key is never null, so it always lands in WHERE.
        /// For DadosSessaoSieg with both flags null, this yields "SELECT API_ATIVADA,
        /// CREDENCIAIS_VALIDAS FROM BETHADBA.GESIEG_DADOS_SESSAO_COMPANY WHERE " followed by the
        /// CHAVE predicate, in whatever order reflection returns the properties.
        /// </summary>
        public virtual string GetSelectSQL()
        {
            string selectStatement = string.Empty;
            string whereStatement = string.Empty;

            foreach (var propertyInfo in typeof(T).GetProperties())
            {
                var dbColumn = (DbColumnAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(DbColumnAttribute));
                if (dbColumn != null)
                {
                    var propertyValue = propertyInfo.GetValue(this, null);
                    var isDbColumType = IsDbColumType(propertyInfo.PropertyType);
                    if (propertyValue == null || isDbColumType)
                    {
                        // The wrapper's SelectExpression is a format string whose {0} receives the
                        // column name. A plain property uses "{0}", meaning the bare column.
                        var selecttExpression = isDbColumType ? (propertyValue as IDbColumn).SelectExpression : "{0}";
                        ConcatStatement(ref selectStatement, Separator.Comma, string.Format(selecttExpression, GetColumnName(dbColumn, propertyInfo)));
                    }
                    else
                    {
                        ConcatStatement(ref whereStatement, Separator.And, dbColumn.GetPredicate(GetColumnName(dbColumn, propertyInfo), propertyValue));
                    }
                }
            }
            // When every mapped property has a value, the query selects the constant 1 and serves
            // as an existence check.
            selectStatement = string.IsNullOrEmpty(selectStatement) ? "1" : selectStatement;
            whereStatement += string.IsNullOrEmpty(AdditionalWhereExpression) ? "" : " " + AdditionalWhereExpression;
            whereStatement = string.IsNullOrEmpty(whereStatement) ? "" : " WHERE " + whereStatement;
            return string.Format("SELECT {0} FROM {1}{2}", selectStatement, GetTableName(), whereStatement);
        }

        /// <summary>
        /// Null properties are omitted, so the database applies its defaults. If all properties are
        /// null, the text is "INSERT INTO T () VALUES ()".
        /// </summary>
        public virtual string GetInsertSQL()
        {
            string columnName = string.Empty;
            string columnValues = string.Empty;

            foreach (var propertyInfo in typeof(T).GetProperties())
            {
                var dbColumn = (DbColumnAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(DbColumnAttribute));
                if (dbColumn != null)
                {
                    var propertyValue = propertyInfo.GetValue(this, null);
                    if (propertyValue != null)
                    {
                        ConcatStatement(ref columnName, Separator.Comma, GetColumnName(dbColumn, propertyInfo));
                        ConcatStatement(ref columnValues, Separator.Comma, dbColumn.GetValueAsString(propertyValue));
                    }
                }
            }
            return string.Format("INSERT INTO {0} ({1}) VALUES ({2})", GetTableName(), columnName, columnValues);
        }

        /// <summary>
        /// The same predicate text built for the key goes into WHERE, and for other columns it is
        /// used as a SET item. With updatePrimaryKey true, key columns also appear in SET. If every
        /// key property is null, the text ends with "WHERE " followed by nothing.
        /// </summary>
        public virtual string GetUpdateSQL(bool updatePrimaryKey = false)
        {
            string columnValue = string.Empty;
            string whereStatement = string.Empty;

            foreach (var propertyInfo in typeof(T).GetProperties())
            {
                var dbColumn = (DbColumnAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(DbColumnAttribute));
                if (dbColumn != null)
                {
                    var propertyValue = propertyInfo.GetValue(this, null);
                    if (propertyValue != null)
                    {
                        var predicate = dbColumn.GetPredicate(GetColumnName(dbColumn, propertyInfo), propertyValue);
                        if (dbColumn.Property == DbProperty.PrimaryKey)
                        {
                            ConcatStatement(ref whereStatement, Separator.And, predicate);
                        }
                        if (dbColumn.Property != DbProperty.PrimaryKey || updatePrimaryKey)
                        {
                            ConcatStatement(ref columnValue, Separator.Comma, predicate);
                        }
                    }
                }
            }
            return string.Format("UPDATE {0} SET {1} WHERE {2}", GetTableName(), columnValue, whereStatement);
        }

        public virtual string GetDeleteSQL(DbProperty property = DbProperty.PrimaryKey)
        {
            string whereStatement = string.Empty;

            foreach (var propertyInfo in typeof(T).GetProperties())
            {
                var dbColumn = (DbColumnAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(DbColumnAttribute));
                // A column takes part only when every flag bit of its Property is also set in the
                // argument. A column whose Property is numerically zero passes this test for any
                // argument.
                if (dbColumn != null && (property & dbColumn.Property) == dbColumn.Property)
                {
                    var propertyValue = propertyInfo.GetValue(this, null);
                    if (propertyValue != null)
                    {
                        ConcatStatement(ref whereStatement, Separator.And, dbColumn.GetPredicate(GetColumnName(dbColumn, propertyInfo), propertyValue));
                    }
                }
            }

            return string.Format("DELETE FROM {0} WHERE {1}", GetTableName(), whereStatement);
        }

        /// <summary>
        /// Only Nullable&lt;&gt; targets are converted. A nullable enum is parsed
        /// case-insensitively from the value's text, and DBNull becomes null. All other values pass
        /// through unchanged.
        /// </summary>
        private object GetConvertedValue(Type type, object value)
        {
            if (type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Nullable<>))
            {
                var underlyingType = Nullable.GetUnderlyingType(type);
                if (underlyingType.IsEnum && !(value is DBNull))
                {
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
        /// Fills the same properties GetSelectSQL would select: those currently null and the
        /// wrappers. Properties already holding a value, including every non-nullable one, are left
        /// untouched.
        /// </summary>
        public virtual void ReadDataRow(DataRow row)
        {
            foreach (var propertyInfo in typeof(T).GetProperties())
            {
                var dbColumn = (DbColumnAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(DbColumnAttribute));
                if (dbColumn != null)
                {
                    var propertyValue = propertyInfo.GetValue(this, null);
                    var isDbColumType = IsDbColumType(propertyInfo.PropertyType);
                    if (propertyValue == null || isDbColumType)
                    {
                        // IndexOf returns -1 when the row's table lacks the column, so such
                        // properties are skipped.
                        var indexRow = row.Table.Columns.IndexOf(GetColumnName(dbColumn, propertyInfo));
                        if (indexRow >= 0 && indexRow <= row.ItemArray.Length)
                        {
                            var convertedValue = GetConvertedValue(propertyInfo.PropertyType, row[indexRow]);
                            // GetConvertedValue leaves DBNull unchanged for non-nullable types, so
                            // this check still turns it into null.
                            if (convertedValue is System.DBNull)
                            {
                                convertedValue = null;
                            }
                            if (isDbColumType)
                            {
                                (propertyValue as IDbColumn).SetValue(convertedValue);
                            }
                            else
                            {
                                propertyInfo.SetValue(this, convertedValue, null);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces each "[COLUMN]" placeholder with the property's value text. For example, "X =
        /// [CHAVE]" with chave 5 becomes "X = " followed by GetValueAsString(5). Null values are
        /// passed to GetValueAsString as well.
        /// </summary>
        public string ReplaceColumnsWithValue(string statement)
        {
            foreach (var propertyInfo in typeof(T).GetProperties())
            {
                var dbColumn = (DbColumnAttribute)Attribute.GetCustomAttribute(propertyInfo, typeof(DbColumnAttribute));
                if (dbColumn != null)
                {
                    var propertyValue = propertyInfo.GetValue(this, null);
                    var dbname = string.Format("[{0}]", GetColumnName(dbColumn, propertyInfo));
                    statement = statement.Replace(dbname, dbColumn.GetValueAsString(propertyValue));
                }
            }
            return statement;
        }
    }
}
