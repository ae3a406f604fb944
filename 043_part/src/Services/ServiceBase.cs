using System;
using System.Data;

namespace Services
{
    /// <summary>
    /// Base of the row-to-model services (PersonJsonService, RecordQueryService). Written from its callers (the first
    /// commit has no copy): they read every column through Get and go on with the text (Split,
    /// Regex.Replace, an empty column giving "one blank part"), so a null column reads as "".
    /// </summary>
    public abstract class ServiceBase
    {
        protected string Get(DataRow row, string column)
        {
            object value = row[column];
            if (value == null || value == DBNull.Value)
            {
                return string.Empty;
            }
            return value.ToString();
        }

        /// <summary>
        /// A flag column (RecordQueryService): set when its text is the table's "true" value.
        /// </summary>
        protected bool ToFlag(string value)
        {
            return value == StringTable.FlagTrueValue();
        }
    }
}
