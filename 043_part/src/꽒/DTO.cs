/*
 * Converts sort-direction and null-handling enum values to and from fixed uppercase JSON strings.
 * It also defines the Newtonsoft.Json shapes for one page of payroll entries and for a status
 * change applied to a list of inclusion ids. Both converters derive from StringEnumConverter but
 * override reading and writing, so only the listed tokens are accepted or produced. Any other
 * value throws JsonSerializationException. Reading ignores case, while writing always emits the
 * uppercase form, so "asc" reads as Ascending and writes back as "ASC".
 */
using atendimento.Transmissao.Threads.Folha.Rubricas.Enum;
using Newtonsoft.Json;
using Newtonsoft.Json.Converters;
using System.Collections.Generic;

namespace 꽒
{
    /// <summary>
    /// Accepts only the tokens ASC and DESC, mapping them to Ascending and Descending.
    /// </summary>
    public class SortDirectionConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            // Any token other than a string, including a JSON null or a number, falls through to
            // the exception at the end of the method.
            if (reader.TokenType == JsonToken.String)
            {
                string value = reader.Value.ToString();

                // ToUpperInvariant makes the match independent of case and culture, so "Desc"
                // becomes "DESC" and returns Descending.
                switch (value.ToUpperInvariant())
                {
                    case "ASC": return SortDirectionEnum.Ascending;
                    case "DESC": return SortDirectionEnum.Descending;
                    default: throw new JsonSerializationException("Valor inválido para SortDirection: " + value);
                }
            }

            throw new JsonSerializationException("Esperado tipo string para SortDirection");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            // A null value is written as JSON null rather than reaching the cast below.
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            var direction = (SortDirectionEnum)value;

            switch (direction)
            {
                case SortDirectionEnum.Ascending:
                    writer.WriteValue("ASC");
                    break;
                case SortDirectionEnum.Descending:
                    writer.WriteValue("DESC");
                    break;
                // Values outside the two named members, such as a number cast to the enum, throw
                // instead of being written as a number.
                default:
                    throw new JsonSerializationException($"Valor inválido para SortDirection: {direction}");
            }
        }
    }

    /// <summary>
    /// Same pattern as the sort converter, with three tokens; underscores are part of the token, so
    /// "nulls_first" reads as NullsFirst but "NULLSFIRST" throws.
    /// </summary>
    public class NullHandlingConverter : StringEnumConverter
    {
        public override object ReadJson(JsonReader reader, System.Type objectType, object existingValue, JsonSerializer serializer)
        {
            if (reader.TokenType == JsonToken.String)
            {
                string value = reader.Value.ToString();

                switch (value.ToUpperInvariant())
                {
                    case "NATIVE": return NullHandlingEnum.Native;
                    case "NULLS_FIRST": return NullHandlingEnum.NullsFirst;
                    case "NULLS_LAST": return NullHandlingEnum.NullsLast;
                    default: throw new JsonSerializationException("Valor inválido para NullHandling: " + value);
                }
            }

            throw new JsonSerializationException("Esperado tipo string para NullHandling");
        }

        public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer)
        {
            if (value == null)
            {
                writer.WriteNull();
                return;
            }

            var nullHandling = (NullHandlingEnum)value;

            switch (nullHandling)
            {
                case NullHandlingEnum.Native:
                    writer.WriteValue("NATIVE");
                    break;
                case NullHandlingEnum.NullsFirst:
                    writer.WriteValue("NULLS_FIRST");
                    break;
                case NullHandlingEnum.NullsLast:
                    writer.WriteValue("NULLS_LAST");
                    break;
                default:
                    throw new JsonSerializationException($"Valor inválido para NullHandling: {nullHandling}");
            }
        }
    }

    /// <summary>
    /// Holds a single page of results exactly as deserialized or assigned. Nothing here checks that
    /// CurrentItemCount matches Items.Count, or that First and Last agree with PageIndex and
    /// TotalPages.
    /// </summary>
    public class PayslipItemPage
    {
        private List<PayrollEntry> items;
        private bool first;
        private bool last;
        private int totalPages;
        private int totalItems;
        private int currentItemCount;
        private int itemsPerPage;
        private int pageIndex;
        private List<SortOrder> sort;

        [JsonProperty("items")]
        public List<PayrollEntry> Items { get => items; set => items = value; }

        [JsonProperty("first")]
        public bool First { get => first; set => first = value; }

        [JsonProperty("last")]
        public bool Last { get => last; set => last = value; }

        [JsonProperty("totalPages")]
        public int TotalPages { get => totalPages; set => totalPages = value; }

        [JsonProperty("totalItems")]
        public int TotalItems { get => totalItems; set => totalItems = value; }

        [JsonProperty("currentItemCount")]
        public int CurrentItemCount { get => currentItemCount; set => currentItemCount = value; }

        [JsonProperty("itemsPerPage")]
        public int ItemsPerPage { get => itemsPerPage; set => itemsPerPage = value; }

        [JsonProperty("pageIndex")]
        public int PageIndex { get => pageIndex; set => pageIndex = value; }

        [JsonProperty("sort")]
        public List<SortOrder> Sort { get => sort; set => sort = value; }

        /// <summary>
        /// Starting with empty lists means a payload that omits "items" or "sort" leaves those
        /// lists empty rather than null. An explicit JSON null still replaces them through the
        /// setters.
        /// </summary>
        public PayslipItemPage()
        {
            Items = new List<PayrollEntry>();
            Sort = new List<SortOrder>();
        }
    }

    /// <summary>
    /// Status is a free string with no check against any enum. PayslipItemInclusionIds stays null
    /// unless it is assigned or present in the JSON.
    /// </summary>
    public class PayslipItemStatusUpdate
    {
        private string status;
        private List<string> payslipItemInclusionIds;

        [JsonProperty("status")]
        public string Status { get => status; set => status = value; }

        [JsonProperty("payslipItemInclusionIds")]
        public List<string> PayslipItemInclusionIds { get => payslipItemInclusionIds; set => payslipItemInclusionIds = value; }
    }
}
