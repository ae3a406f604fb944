/*
 * Column attribute for entity properties that turns a property value into SQL text, or into a
 * placeholder plus a PredicateValue, using the column's DbType or an explicit CustomFormat.
 * DbEntity calls FormatValue, BuildPredicate and the two Create methods while it builds commands.
 */
using ConexoesDBODBC.Util;
using atendimento.Solbenor.Contabil.Database.Attributes;
using 꽫;
using System;

namespace 꽷
{
    [AttributeUsage(AttributeTargets.Property)]
    public class DbColumnAttribute : DbNamedAttribute
    {
        private string _customFormat;
        public string CustomFormat
        {
            get { return _customFormat; }
            set { _customFormat = value; }
        }

        private readonly DbType _type;
        private DbProperty _property;
        public DbProperty Property
        {
            get { return _property; }
            set { _property = value; }
        }

        /// <summary>
        /// A null or empty name throws NotImplementedException when the attribute is read by
        /// reflection; Property starts as SimpleColumn unless the named argument sets it.
        /// </summary>
        public DbColumnAttribute(DbType type, string name) : base(name)
        {
            if (string.IsNullOrEmpty(name))
            {
                throw new NotImplementedException();
            }
            _type = type;
            Property = DbProperty.SimpleColumn;
        }

        public string FormatValue(object value)
        {
            if (value == null)
            {
                return a.gv.꾃꽤();
            }

            string format = string.Empty;
            // A CustomFormat wins over the DbType and is applied with string.Format, even for
            // String and Number columns.
            if (!string.IsNullOrEmpty(CustomFormat))
            {
                format = CustomFormat;
            }
            else
            {
                switch (_type)
                {
                    case DbType.DateTime: format = a.gv.꽾꽫(); break;
                    case DbType.Date: format = a.gv.꽾꼻(); break;
                    case DbType.String: return string.Format(a.gv.꽾꼨(), value.ToString().Replace(a.gv.꼨꽻(), a.gv.꼨꽥()));
                    // Convert.ToInt32 also takes enums and longs, so an enum such as
                    // ContabilNotificationType is written as its number; a value outside the Int32
                    // range throws OverflowException.
                    case DbType.Number: return Convert.ToInt32(value).ToString();
                    case DbType.Custom: return value.ToString();
                    case DbType.Guid: return a.gv.꾃꼝() + value.ToString().Replace(a.gv.꼻꼝(), a.gv.꽵());
                    default:
                        throw new ArgumentException(a.gv.꽾꽒());
                }
            }
            // Only the Date, DateTime and CustomFormat cases reach this line.
            return string.Format(format, value);
        }
 
        public string BuildPredicate(string columnName, object value)
        {
            string format = a.gv.꽾꾈();
            string formattedValue = FormatValue(value);

            return string.Format(format, columnName, formattedValue);
        }

        /// <summary>
        /// The predicate text, returned through ref, holds only the column name; the value travels
        /// separately in the PredicateValue.
        /// </summary>
        public PredicateValue CreatePredicateParameter(string columnName, object value, ref string predicate)
        {
            string format = a.gv.꽾꽷();
            predicate = string.Format(format, columnName);

            return new PredicateValue(columnName, value);
        }

        public PredicateValue CreateValueParameter(string columnName, object value, ref string placeholder)
        {
            string format = a.gv.꽇꽴();
            placeholder = string.Format(format, columnName);

            return new PredicateValue(columnName, value);
        }
    }
}
