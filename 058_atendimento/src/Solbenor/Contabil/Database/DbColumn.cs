/*
 * Generic holder for a column value plus an optional select expression.
 */
namespace atendimento.Solbenor.Contabil.Database
{
    using atendimento.Solbenor.Contabil.Database.Interfaces;

    public class DbColumn<T> : IDbColumn
    {
        public T Value
        {
            get;
            set;
        }

        public string SelectExpression
        {
            get;
            set;
        }

        /// <summary>
        /// The cast throws InvalidCastException when the type does not match, and
        /// NullReferenceException for null when T is a value type.
        /// </summary>
        public void SetValue(object value)
        {
            this.Value = (T)value;
        }
    }
}
