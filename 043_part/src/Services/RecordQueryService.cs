/*
 * Loads a record and its items for one key through a Sybase multi-connection. Load runs
 * RecordQuery, builds the header from the first returned row, then builds one RecordItem per row,
 * the first row included. In header and item text columns, every ReplaceFrom occurrence is swapped
 * for ReplaceTo before the text is stored.
 */
using ConexoesDBODBC.Sybase;
using Resources;
using System;
using System.Collections.Generic;

namespace Services
{
    public class RecordQueryService : ServiceBase
    {
        /// <summary>
        /// This field is set by the constructor, and each call to Load hands it to a new
        /// RecordQuery.
        /// </summary>
        public MultiConexaoSybase Connection;

        public RecordQueryService(MultiConexaoSybase connection)
        {
            this.Connection = connection;
        }

        /// <summary>
        /// Returns null, not an empty Record, when the query yields no rows. Errors are rethrown as
        /// a new Exception whose message is LoadErrorMessage followed by the original message text.
        /// </summary>
        public Models.Record Load(string key)
        {
            Models.Record record = null;
            try
            {
                List<Models.RecordItem> items = new List<Models.RecordItem>();
                Models.RecordQuery query = new Models.RecordQuery(this.Connection);
                System.Data.DataTable table = query.Execute(key);
                if (table.Rows.Count > 0)
                {
                    record = new Models.Record();
                    // Header fields come only from row 0, and that same row also becomes the first
                    // item below. For example, three rows give one header and three items.
                    record = this.BuildHeader(table.Rows[0]);
                    foreach (System.Data.DataRow row in table.Rows)
                    {
                        items.Add(this.BuildItem(row));
                    }
                    record.Items = items;
                }
                return record;
            }
            catch (Exception ex)
            {
                throw new Exception(StringTable.LoadErrorMessage() + ex.Message);
            }
        }

        private Models.RecordItem BuildItem(System.Data.DataRow row)
        {
            // The identification fields are copied from the row as read, without the
            // ReplaceFrom/ReplaceTo substitution.
            Models.Identification identification = new Models.Identification
            {
                IdentificationType = this.Get(row, StringTable.ColumnIdentificationType()),
                IdentificationNumber = this.Get(row, StringTable.ColumnIdentificationNumber()),
                Name = this.Get(row, StringTable.ColumnIdentificationName()),
                Version = this.Get(row, StringTable.ColumnIdentificationVersion()),
                Type = this.Get(row, StringTable.ColumnIdentificationKind())
            };

            // Description, Details, Notes and Reference go through the ReplaceFrom/ReplaceTo
            // substitution. Code, Status, Category, Origin and Destination are copied as read, and
            // both flags are converted from their column text by ToFlag.
            return new Models.RecordItem
            {
                Identification = identification,
                Description = this.Get(row, StringTable.ColumnDescription()).Replace(StringTable.ReplaceFrom(), StringTable.ReplaceTo()),
                Details = this.Get(row, StringTable.ColumnDetails()).Replace(StringTable.ReplaceFrom(), StringTable.ReplaceTo()),
                Notes = this.Get(row, StringTable.ColumnNotes()).Replace(StringTable.ReplaceFrom(), StringTable.ReplaceTo()),
                Reference = this.Get(row, StringTable.ColumnReference()).Replace(StringTable.ReplaceFrom(), StringTable.ReplaceTo()),
                Code = this.Get(row, StringTable.ColumnCode()),
                Status = this.Get(row, StringTable.ColumnStatus()),
                Category = this.Get(row, StringTable.ColumnCategory()),
                Origin = this.Get(row, StringTable.ColumnOrigin()),
                Destination = this.Get(row, StringTable.ColumnDestination()),
                FirstFlag = this.ToFlag(this.Get(row, StringTable.ColumnFirstFlag())),
                SecondFlag = this.ToFlag(this.Get(row, StringTable.ColumnSecondFlag())),
            };
        }

        private Models.Record BuildHeader(System.Data.DataRow row)
        {
            // Title and Description are substituted, while Code is copied as read. Items are
            // attached afterwards by Load, not here.
            return new Models.Record
            {
                Title = this.Get(row, StringTable.ColumnTitle()).Replace(StringTable.ReplaceFrom(), StringTable.ReplaceTo()),
                Description = this.Get(row, StringTable.ColumnRecordDescription()).Replace(StringTable.ReplaceFrom(), StringTable.ReplaceTo()),
                Code = this.Get(row, StringTable.ColumnRecordCode()),
            };
        }
    }
}
