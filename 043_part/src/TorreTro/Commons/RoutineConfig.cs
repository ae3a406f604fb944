using System;
using System.Collections.Generic;
using atendimento.Enums;

namespace TorreTro.Commons
{
    /// <summary>
    /// The configuration of a robotics API routine: its destination, the table it transfers (name,
    /// transfer table, columns), the XML label its answer comes under, the routine, execution type,
    /// user and transfer-table message of its requests, the information its requests start with,
    /// and the error text of its last sequence.
    /// </summary>
    public class RoutineConfig
    {
        private DestinationType destinationType;
        private string xmlReturnLabel = string.Empty;
        private string errorMessageSequential = string.Empty;

        public string Name { get; set; } = string.Empty;

        public TransferTables TableType { get; set; }

        public List<DataColumnTable> Columns { get; set; } = new List<DataColumnTable>();

        public string Routine { get; set; } = string.Empty;

        public string ExecutionType { get; set; } = string.Empty;

        public string Username { get; set; } = string.Empty;

        public string TransferTable { get; set; } = string.Empty;

        public string ApiGetInformation { get; set; } = string.Empty;

        public DestinationType DestinationType()
        {
            return this.destinationType;
        }

        public void DestinationType(DestinationType value)
        {
            this.destinationType = value;
        }

        public string XmlReturnLabel()
        {
            return this.xmlReturnLabel;
        }

        public void XmlReturnLabel(string value)
        {
            this.xmlReturnLabel = value ?? string.Empty;
        }

        /// <summary>Whether the table's rows come under a label of their own in the answer.</summary>
        public bool HasXMLReturn()
        {
            return this.xmlReturnLabel.Length > 0;
        }

        public void SetErrorMessageSequential(string value)
        {
            this.errorMessageSequential = value;
        }

        public string ErrorMessageSequential()
        {
            return this.errorMessageSequential;
        }

        /// <summary>The column of that name (case ignored); null when the table has none.</summary>
        public DataColumnTable GetColumnByName(string name)
        {
            return this.Columns.Find(x => string.Equals(x.Name(), name, StringComparison.OrdinalIgnoreCase));
        }
    }
}
