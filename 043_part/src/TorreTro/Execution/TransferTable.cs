/*
 * Applies a web service response to a table read over ODBC. ProcessXMLReturn parses the response,
 * finds the hash node under the authentication response (or a configured child of it), loads the
 * current rows through the configured select SQL, and turns the node into a second DataSet. Both
 * tables are keyed on the configured primary-key columns, UpdateLocalTable copies matching
 * returned rows onto the loaded rows, and only the changed rows are written back. The result
 * reports the changed-row count, the highest sequence number in the response, and whether
 * processing finished without an exception. Table name, columns and defaults all come from the
 * shared GeneralConfig instance.
 */
using ConexoesDBODBC.Util;
using TorreTro.Commons;
using atendimento.Enums;
using TorreTro.Entities;
using TorreTro.Entities.DominioRelacionamento;
using System;
using System.Collections.Generic;
using System.Data;
using System.Xml;

namespace TorreTro.Execution
{
    public class TransferTable : TransferTableBase
    {
        /// <summary>
        /// Name of the response column that holds each row's sequence number. GetSequential falls
        /// back to 1 when this column is absent.
        /// </summary>
        private const string TagSequencial = "sequencial";

        /// <summary>
        /// Processa xml do webservice
        /// </summary>
        /// <param name="xml"></param>
        /// <returns></returns>
        public XmlProcessReturn ProcessXMLReturn(string xml)
        {
            long result;
            XmlNode hashNode;
            XmlDocument _xmlDocument;
            DataSet _localDataSet, _systemDataSet;
            string _systemSql = String.Empty, _nTableName = String.Empty;

            List<DataColumn> _fieldsPrimaryKey = new List<DataColumn>();
            List<DataColumn> _mirrorPrimaryKey = new List<DataColumn>();

            XmlProcessReturn xmlReturn = new XmlProcessReturn();

            try
            {
                _xmlDocument = new XmlDocument();
                _xmlDocument.LoadXml(xml);

                _nTableName = GeneralConfig.Instance().Name;

                // With a configured return label, a child of hash holds the rows; otherwise hash
                // itself does. A missing node throws and is caught below, which leaves Status
                // false.
                if (GeneralConfig.Instance().HasXMLReturn())
                {
                    hashNode = _xmlDocument.SelectSingleNode(RoboticsApiConfig.AuthenticationResponseName).SelectSingleNode("hash")
                                                                                                        .SelectSingleNode(GeneralConfig.Instance().XmlReturnLabel());
                }
                else
                {
                    hashNode = _xmlDocument.SelectSingleNode(RoboticsApiConfig.AuthenticationResponseName).SelectSingleNode("hash");
                }

                // With an empty node, no database work is done, and the method still reports
                // Status true with zero updated rows and sequence 0.
                if (hashNode.HasChildNodes)
                {
                    SystemSqlCreate.DataConfig = GeneralConfig;

                    _systemSql = SystemSqlCreate.SelectSql();

                    ODBCManager msqlConnection;

                    // The connection comes back through msqlConnection, so the same ODBC
                    // connection is used later to write the changes.
                    _systemDataSet = this.CreateSystemDataSet(_systemSql, out msqlConnection);

                    try
                    {
                        _localDataSet = this.CreateLocalDataSet(hashNode);

                        try
                        {
                            // Each configured primary-key column is looked up by name in both
                            // tables in config order. This is the same order UpdateLocalTable uses
                            // when it builds the values passed to Find.
                            foreach (DataColumnTable item in GeneralConfig.Instance().Columns)
                            {
                                if (item.IsPrimaryKey())
                                {
                                    _fieldsPrimaryKey.Add(_localDataSet.Tables[_nTableName].Columns[item.Name()]);
                                    _mirrorPrimaryKey.Add(_systemDataSet.Tables[_nTableName].Columns[item.Name()]);
                                }
                            }

                            _localDataSet.Tables[_nTableName].PrimaryKey = _fieldsPrimaryKey.ToArray();

                            _systemDataSet.Tables[_nTableName].PrimaryKey = _mirrorPrimaryKey.ToArray();

                            // CreatePrimaryKey runs only when no configured column is a primary
                            // key, and it takes its key columns from the loaded table's key.
                            if (_localDataSet.Tables[_nTableName].PrimaryKey.Length == 0)
                            {
                                this.CreatePrimaryKey(_systemDataSet.Tables[_nTableName], _localDataSet.Tables[_nTableName]);
                            }

                            // Delete-all mode is used only for the EmpresaBoxeSincronizacao table
                            // type.
                            this.UpdateLocalTable(_systemDataSet.Tables[_nTableName], _localDataSet.Tables[_nTableName], GeneralConfig.Instance().TableType == TransferTables.EmpresaBoxeSincronizacao);

                            // GetChanges returns null when nothing was modified or deleted.
                            // Otherwise its row count becomes the reported total; for example, two
                            // updated rows and one deleted row give 3.
                            if (_systemDataSet.Tables[_nTableName].GetChanges() != null)
                            {
                                result = _systemDataSet.Tables[_nTableName].GetChanges().Rows.Count;

                                DataSetUpdater.UpdateDataSet(_systemDataSet, msqlConnection, false);
                            }
                            else
                            {
                                result = 0;
                            }

                            xmlReturn.SetUpdatedRecordsOnLocalDataBase(result);

                            if (_localDataSet.Tables[_nTableName].Rows.Count > 0)
                            {
                                // Takes the highest sequence value found in the returned rows.
                                xmlReturn.SetSequential(this.GetSequential(_localDataSet.Tables[_nTableName]));
                            }
                        }
                        finally
                        {
                            // Both DataSets are disposed whether or not the update succeeds. The
                            // inner finally frees the response DataSet before the outer one frees
                            // the loaded DataSet.
                            if (_localDataSet != null)
                                ((IDisposable)_localDataSet).Dispose();
                        }
                    }
                    finally
                    {
                        if (_systemDataSet != null)
                            ((IDisposable)_systemDataSet).Dispose();
                    }
                }

                _fieldsPrimaryKey.Clear();
                _mirrorPrimaryKey.Clear();

                xmlReturn.SetStatus(true);
            }
            catch (Exception ex)
            {
                // Any exception leaves Status false, logs the message with the method name, and
                // records the log text as the sequential error message on the shared config.
                GeneralConfig.LogMessage("[TransferTable]ProcessXMLReturn->" + ex.Message);
                GeneralConfig.Instance().SetErrorMessageSequential(GeneralConfig.LogMessage());
            }

            return xmlReturn;
        }

        /// <summary>
        /// Atualiza do ambiente local se houver mudança
        /// </summary>
        /// <param name="OriginalTable"></param>
        /// <param name="UpdatedTable"></param>
        private void UpdateLocalTable(DataTable OriginalTable, DataTable UpdatedTable, bool deleteAll = false)
        {
            object obj;
            DataRow rw;

            DataColumn col;
            List<object> columnsPrimaryKey = new List<object>();

            List<DataColumnTable> columns = GeneralConfig.Instance().Columns.FindAll(x => x.IsPrimaryKey());

            if (columns != null && columns.Count > 0)
            {
                foreach (DataRow item in UpdatedTable.Rows)
                {
                    foreach (DataColumnTable col2 in columns)
                    {
                        col = OriginalTable.Columns[col2.Name()];

                        // Key values are converted to the loaded column's type, so a Guid or Int32
                        // key that arrives as text still matches in Find.
                        obj = this.ConvertType(item[col2.Name()], col.DataType);

                        columnsPrimaryKey.Add(obj);
                    }

                    // Find needs the table's primary key to be set and the values to be in
                    // key-column order, which ProcessXMLReturn arranges before calling.
                    rw = OriginalTable.Rows.Find(columnsPrimaryKey.ToArray());

                    if (rw != null)
                    {
                        foreach (DataColumnTable col3 in GeneralConfig.Instance().Columns)
                        {
                            // Columns present in the response are copied as they are, and absent
                            // ones get their configured default, converted. Columns with neither
                            // stay unchanged.
                            if (UpdatedTable.Columns.Contains(col3.Name()))
                            {
                                rw[col3.Name()] = item[col3.Name()];
                            }
                            else if (!String.IsNullOrEmpty(col3.DefaultValue()))
                            {
                                rw[col3.Name()] = ConvertType(col3.DefaultValue(), OriginalTable.Columns[col3.Name()].DataType);
                            }
                        }
                    }

                    // The key list is reused across rows, so it is cleared after each one.
                    columnsPrimaryKey.Clear();
                }

                if (deleteAll)
                {
                    // Deleting the rows that are still Unchanged removes the loaded rows that no
                    // returned row updated, so the table mirrors the response.
                    foreach (DataRow item in OriginalTable.Rows)
                    {
                        if (item.RowState == DataRowState.Unchanged)
                        {
                            item.Delete();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Gives the returned table the loaded table's key columns. Each is added as a text column
        /// and filled by row position from the loaded rows, or with the configured default when the
        /// loaded table is empty.
        /// </summary>
        private void CreatePrimaryKey(DataTable OriginalTable, DataTable UpdatedTable)
        {
            DataColumnTable dctTmp;
            List<DataColumn> list = new List<DataColumn>();

            foreach (DataColumn pk in OriginalTable.PrimaryKey)
            {
                UpdatedTable.Columns.Add(pk.ColumnName);
                if (OriginalTable.Rows.Count > 0)
                {
                    for (int i = 0; i < OriginalTable.Rows.Count; i++)
                    {
                        // Copying stops at the shorter table, so with 5 loaded rows and 3 returned
                        // rows only the first 3 positions are filled.
                        if (UpdatedTable.Rows.Count <= i)
                        {
                            break;
                        }

                        UpdatedTable.Rows[i][pk.ColumnName] = OriginalTable.Rows[i][pk.ColumnName];
                    }
                }
                else
                {
                    dctTmp = GeneralConfig.Instance().GetColumnByName(pk.ColumnName);

                    // If the column is not in the config, the new column stays empty in every
                    // returned row.
                    if (dctTmp != null)
                    {
                        foreach (DataRow rw in UpdatedTable.Rows)
                        {
                            rw[pk.ColumnName] = ConvertType(dctTmp.DefaultValue(), pk.DataType);
                        }
                    }
                }
                list.Add(UpdatedTable.Columns[pk.ColumnName]);
            }
            // Setting the key requires the filled values to be unique and non-null; otherwise the
            // assignment throws.
            UpdatedTable.PrimaryKey = list.ToArray();
        }

        /// <summary>
        /// converte o valor no tipo de dado padrao da coluna
        /// </summary>
        /// <param name="value"></param>
        /// <param name="type"></param>
        /// <returns></returns>
        private object ConvertType(object value, Type type)
        {
            // Guid values are parsed from their text form and Int32 values use Convert.ToInt32, so
            // 42 given as text becomes the int 42. Any other type is returned unchanged.
            object _value;
            if (type == typeof(Guid))
            {
                _value = new Guid(value.ToString());
            }
            else if(type == typeof(Int32))
            {
                _value = Convert.ToInt32(value);
            }
            else
            {
                _value = value;
            }

            return _value;
        }

        private long GetSequential(DataTable dt)
        {
            // Adds a numeric copy of the sequence column (1 when the rows have none) so Compute
            // can aggregate it, then removes it so the table schema is left unchanged.
            dt.Columns.Add("SequentialNumber", typeof(Int64), dt.Columns.Contains(TagSequencial) ? "Convert(" + TagSequencial + ", 'System.Int64')" : "1");
            // With sequence values 7, 12 and 3, the maximum, 12, is returned. ProcessXMLReturn
            // calls this only when the table has rows.
            long retorno = Convert.ToInt64(dt.Compute("max(SequentialNumber)", String.Empty));
            dt.Columns.Remove("SequentialNumber");
            return retorno;
        }

        /// <summary>
        /// Holds the result of ProcessXMLReturn. Every field starts at its default, so Status is
        /// false and both counts are 0 until set.
        /// </summary>
        public class XmlProcessReturn
        {
            private bool mbStatus;
            private long mlSequential;
            private long mlUpdatedRecordsOnLocalDataBase;

            public bool Status()
            {
                return this.mbStatus;
            }

            public void SetStatus(bool value)
            {
                this.mbStatus = value;
            }

            public long Sequential()
            {
                return this.mlSequential;
            }

            public void SetSequential(long value)
            {
                this.mlSequential = value;
            }

            public long UpdatedRecordsOnLocalDataBase()
            {
                return this.mlUpdatedRecordsOnLocalDataBase;
            }

            public void SetUpdatedRecordsOnLocalDataBase(long value)
            {
                this.mlUpdatedRecordsOnLocalDataBase = value;
            }
        }
    }
}
