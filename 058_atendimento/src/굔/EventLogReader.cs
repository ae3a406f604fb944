/*
 * Exposes the entries of one Windows event log as a two-column DataTable holding the time written
 * and the message, newest first. The table is created once, and its rows are cleared and refilled
 * on each GetEntries call, so every caller receives the same instance. When a global flag is set,
 * only entries whose message contains a given substring are kept.
 */
using System;
using System.Data;
using System.Collections.Generic;
using System.Diagnostics;
using a;

namespace 굔
{
    public class EventLogReader
    {
        /// <summary>
        /// The same DataTable is returned on every call, so a reload also changes rows that an
        /// earlier caller still holds.
        /// </summary>
        private DataTable _entries= new DataTable();
        public DataTable GetEntries()
        {
            Load();
            return _entries;
        }

        /// <summary>
        /// Any failure while adding the columns or during the first load is swallowed, leaving the
        /// table empty or partly filled.
        /// </summary>
        public EventLogReader()
        {
            try
            {
                DataColumn dateColumn = new DataColumn(hj.궷구());
                DataColumn messageColumn = new DataColumn(hj.귅굳());
                _entries.Columns.Add(dateColumn);
                _entries.Columns.Add(messageColumn);
                Load();
            }
            catch { }
        }

        private void Load()
        {
            EventLog eventLog = new EventLog(hj.굶굤());
            List<EventLogEntry> entries = new List<EventLogEntry>();
            _entries.Clear();
            if (global::궊.궕.굡궾)
            {
                LoadEntries(global::궊.궕.굡굶);
            }
            else
                LoadEntries(hj.굔귎());
        }

        private void LoadEntries(string filter)
        {
            EventLog eventLog = new EventLog(hj.굶굤());


            // Walking from the last index down to 0 puts the rows in reverse log order, newest
            // first.
            for (int i = eventLog.Entries.Count - 1; i >= 0; i--)
            {
                EventLogEntry entry = eventLog.Entries[i];

                // Contains is an ordinal, case-sensitive substring test on the message.
                if (!filter.Equals(hj.굔귎()))
                {
                    if (entry.Message.ToString().Contains(filter))
                        AddEntry(entry);
                }
                else
                {
                    AddEntry(entry);
                }
            }
        }

        private void AddEntry(EventLogEntry entry)
        {
            DataRow row = _entries.NewRow();
            // TimeWritten is stored as text in the current culture's date format.
            row[0] = entry.TimeWritten.ToString();
            row[1] = entry.Message;
            _entries.Rows.Add(row);
        }
    }
}
