/*
 * JSON data object for one transaction record: a Guid id, an integer transaction type, an internal
 * code, a name, a measure unit, a decimal adjust quantity and an entry date. Each is a
 * field-backed property with no validation, so absent values take their type defaults.
 */
using Newtonsoft.Json;
using System;

namespace ElvoRia.OnvioAPIRotinas.OnvioComunicacaoModels
{
    public class TransacaoErpDTO
    {
        private Guid id;
        /// <summary>
        /// A bare int, not an enum, so no named values or range are enforced here; zero when
        /// absent.
        /// </summary>
        private int transactionType;
        /// <summary>
        /// A string, so codes with leading zeros or letters are kept as given.
        /// </summary>
        private string internalCode;
        private string name;
        private string measureUnit;
        /// <summary>
        /// A decimal keeps base-ten fractions exactly, so 0.1 stays 0.1 where a double would not; a
        /// JSON number too large for decimal makes deserialization fail.
        /// </summary>
        private decimal adjustQuantity;
        /// <summary>
        /// DateTime.MinValue when absent, and zone handling follows the serializer settings.
        /// </summary>
        private DateTime entryDate;
        [JsonProperty("Id")]
        public Guid Id
        {
            get
            {
                return this.id;
            }
            set
            {
                this.id = value;
            }
        }
        [JsonProperty("TransactionType")]
        public int TransactionType
        {
            get
            {
                return this.transactionType;
            }
            set
            {
                this.transactionType = value;
            }
        }
        [JsonProperty("InternalCode")]
        public string InternalCode
        {
            get
            {
                return this.internalCode;
            }
            set
            {
                this.internalCode = value;
            }
        }
        [JsonProperty("Name")]
        public string Name
        {
            get
            {
                return this.name;
            }
            set
            {
                this.name = value;
            }
        }
        [JsonProperty("MeasureUnit")]
        public string MeasureUnit
        {
            get
            {
                return this.measureUnit;
            }
            set
            {
                this.measureUnit = value;
            }
        }
        [JsonProperty("AdjustQuantity")]
        public decimal AdjustQuantity
        {
            get
            {
                return this.adjustQuantity;
            }
            set
            {
                this.adjustQuantity = value;
            }
        }
        [JsonProperty("EntryDate")]
        public DateTime EntryDate
        {
            get
            {
                return this.entryDate;
            }
            set
            {
                this.entryDate = value;
            }
        }
    }
}
