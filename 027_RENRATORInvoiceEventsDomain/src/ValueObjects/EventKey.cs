/*
 * Holds the four integers that identify an event and gives value equality over all of them, so
 * keys built from the same numbers match in dictionaries and sets. Unlike the entity, IdEvento
 * here is a plain int.
 */
namespace RENRATOR.InvoiceEvents.Domain.ValueObjects
{
    /// <summary>
    /// Composite primary key of the Event entity.
    /// </summary>
    public sealed class EventKey
    {
        public int CodiEmp { get; }
        public int IEnvio { get; }
        public int IdEvento { get; }
        public int CodiNota { get; }

        /// <summary>
        /// No checks: zero or negative values are stored as given.
        /// </summary>
        public EventKey(int codiEmp, int iEnvio, int idEvento, int codiNota)
        {
            CodiEmp = codiEmp;
            IEnvio = iEnvio;
            IdEvento = idEvento;
            CodiNota = codiNota;
        }

        public override bool Equals(object obj)
        {
            if (obj is null)
                return false;

            if (ReferenceEquals(this, obj))
                return true;

            // Anything that is not an EventKey compares unequal.
            if (!(obj is EventKey other))
                return false;

            return CodiEmp == other.CodiEmp &&
                   IEnvio == other.IEnvio &&
                   IdEvento == other.IdEvento &&
                   CodiNota == other.CodiNota;
        }

        public override int GetHashCode()
        {
            // Lets the multiply-add wrap on overflow rather than throw in checked builds. With all
            // four fields zero the result is 17·31⁴ = 15699857.
            unchecked
            {
                var result = 17;
                result = result * 31 + CodiEmp;
                result = result * 31 + IEnvio;
                result = result * 31 + IdEvento;
                result = result * 31 + CodiNota;
                return result;
            }
        }

        public override string ToString() =>
            $"EventKey(CodiEmp={CodiEmp}, IEnvio={IEnvio}, IdEvento={IdEvento}, CodiNota={CodiNota})";
    }
}
