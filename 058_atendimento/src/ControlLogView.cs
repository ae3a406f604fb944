/*
 * Builds a two-column table of time written and message from the Windows event log named by
 * ControleEventLog.NomePastaLog, newest entry first. Every of_get_Table call clears and refills
 * the same DataTable, so anyone holding it sees it change. In data-center mode, only entries whose
 * message contains the connection name are kept; otherwise all entries are.
 */
using System;
using System.Data;
using System.Diagnostics;

namespace atendimento 
{
    public class ControlLogView
    {
        private DataTable logTable = new DataTable();

        /// <summary>
        /// Any failure while building or filling is swallowed, and the table keeps whatever had
        /// been loaded.
        /// </summary>
        public ControlLogView()
        {
            try
            {
                DataColumn column1 = new DataColumn("DateTimeLog");
                DataColumn column2 = new DataColumn("Situation");
                logTable.Columns.Add(column1);
                logTable.Columns.Add(column2);

                of_updatelist();
            }
            catch { }
        }

        public DataTable of_get_Table()
        {
            of_updatelist();
            return logTable;
        }

        private void of_updatelist()
        {
            logTable.Clear();

            if (ControleEventLog.ibDataCenter)
            {
                preencheLog(ControleEventLog.NomeConexao);
            }
            else
            {
                //Caso não esteja em DataCenter, não deve filtrar as mensagens de erro por conexão
                preencheLog("");
            }
            
        }


        private void preencheLog(string as_conexao)
        {
            EventLog ControlLog = new EventLog(ControleEventLog.NomePastaLog);

            // Walks from the last index to the first; entries are indexed in write order, so the
            // newest comes first.
            for (int i = ControlLog.Entries.Count - 1; i >= 0; i--)
            {
                EventLogEntry EntryLog = ControlLog.Entries[i];

                if (as_conexao.Equals(""))
                {
                    addRowLogTable(EntryLog);
                }
                else if (EntryLog.Message.ToString().Contains(as_conexao))
                {
                    addRowLogTable(EntryLog);
                }
            }
        }

        private void addRowLogTable(EventLogEntry ao_entry)
        {
            DataRow row = logTable.NewRow();
            // The timestamp is stored as text in the current culture's format.
            row[0] = ao_entry.TimeWritten.ToString();
            row[1] = ao_entry.Message;

            logTable.Rows.Add(row);
        }

    }
}
