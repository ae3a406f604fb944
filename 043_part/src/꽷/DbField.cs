/*
 * Wraps a column value together with a select-list format. DbEntity creates one per DbField
 * property, reads Format in BuildSelect and fills Value in LoadFromRow.
 */
namespace 꽷
{
    using 꽫;

    public class DbField<T0> : IDbField
    {
        private T0 _value;
        private string _format;

        public T0 Value
        {
            get { return _value; }
            set { _value = value; }
        }

        public string Format
        {
            get { return _format; }
            set { _format = value; }
        }

        public void SetValue(object value)
        {
            // An unboxing cast: a value of another type throws InvalidCastException.
            Value = (T0)value;
        }

        string IDbField.꽀()
        {
            return Format;
        }

        void IDbField.꽀(object value)
        {
            SetValue(value);
        }
    }
}
