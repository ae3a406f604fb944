/*
 * Reads and writes key-value rows of the Path.UPLOAD_INFO table under the section
 * Path.UPLOAD_SECTION, through the Sybase connection given to the constructor. Each row is found
 * by its row name. Two kinds of row are kept: an auth row named Path.UPLOAD_INFO plus
 * "_AuthToken", whose value is a date checked against a reference month, and a per-routine row
 * named by RotinaObj.HealthCheck(), whose value is a three-part status string. Reads go through
 * GetPermissionUpload, and writes go through the private UpdateOrAddAuth, which updates the row
 * when a select finds it and inserts it otherwise. Database errors in these two private methods
 * are caught and returned as an empty string or false.
 */
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using DorleVexCore.Atendimento.Constants;
using DorleVexCore.Atendimento.SQL;
using DomFrame01;
using OnvioMessengerCommons;
using System;
using System.Data;
using System.Globalization;

namespace DorleVexCore.Atendimento
{
    public class Atendimento025 : RotinaControleBase
    {
        public const string AGENTE_COMUNICACAO = "agente_comunicacao";
        public const string EXPORTACAO_DADOS_INOVA = "exportacao_dados_inova";
        private const string TABELA_GEINICIAL = "GEINICIAL";
        private const string CAMPO_CHAVE = "CHAVE";
        private const string CAMPO_SECAO = "SECAO";
        private const string CAMPO_VALOR = "VALOR";
        private const char DATA_PAF_SEPARATOR = '|';
        private const string FORMATO_COMPETENCIA = "yyyyMM";
        private const string FLAG_S = "S";
        private const string FLAG_E = "E";

        private readonly MultiConexaoSybase connection;

        /// <summary>
        /// The connection may be null: every read then returns an empty string and every write
        /// returns false, without touching the database.
        /// </summary>
        public Atendimento025(MultiConexaoSybase connection)
        {
            this.connection = connection;
        }

        /// <summary>
        /// Returns the stored value of the auth row, or an empty string when the row is missing or
        /// the query fails; IsAuthUpdated reads this same value back as a date.
        /// </summary>
        public string GetAuthToken()
        {
            return this.GetPermissionUpload(Path.UPLOAD_INFO + "_AuthToken");
        }

        /// <summary>
        /// Looks up one row by section and the given row name and returns the ROWVALUE column of
        /// the first row as text. A null value becomes empty through the null-conditional, and a
        /// DBNull value becomes empty through its ToString.
        /// </summary>
        private string GetPermissionUpload(string rowNamePar)
        {
            try
            {
                if (connection == null)
                {
                    return string.Empty;
                }

                ODBCManager ODBC = new ODBCManager
                {
                    CommandModel = ComandosSQL.SQL_SELECT_AUTH,
                    TableName = Path.UPLOAD_INFO
                };

                ODBC.AddArgumentsValue(Constantes.ROWNAME, Path.UPLOAD_SECTION);
                ODBC.AddArgumentsValue(Constantes.ROWPAR, rowNamePar);

                // The table is disposed on return; if several rows match, only the first is read.
                using (DataTable originalTable = connection.GetDataTable(ODBC, false))
                {
                    // Se a tabela for nula ou estiver vazia, retorna vazio na consulta
                    if (originalTable == null || originalTable.Rows.Count == 0)
                    {
                        return string.Empty;
                    }

                    return originalTable.Rows[0][Constantes.ROWVALUE]?.ToString() ?? string.Empty;
                }
            }
            catch
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// True only when the stored value parses as a date in the current culture and falls in the
        /// same year and month as referenceDate; day and time are ignored. Example: a stored
        /// 2024-03-01 gives true for referenceDate 2024-03-28 and false for 2024-04-02. A missing
        /// or unparsable value gives false.
        /// </summary>
        public bool IsAuthUpdated(DateTime referenceDate)
        {
            string expirationdateRowValue = this.GetAuthToken();

            if (string.IsNullOrEmpty(expirationdateRowValue))
            {
                return false;
            }

            DateTime expirationdateDateTime;
            if (!DateTime.TryParse(expirationdateRowValue, CultureInfo.CurrentCulture, DateTimeStyles.None, out expirationdateDateTime))
            {
                return false;
            }

            return expirationdateDateTime.Year == referenceDate.Year && expirationdateDateTime.Month == referenceDate.Month;
        }

        /// <summary>
        /// Stores datePAF formatted with Util.DATE_FORMAT under the current culture, which is the
        /// culture IsAuthUpdated uses to parse it back.
        /// </summary>
        public bool UpdateOrAddAuth(DateTime datePAF)
        {
            return UpdateOrAddAuth(Path.UPLOAD_INFO + "_AuthToken", datePAF.ToString(Util.DATE_FORMAT));
        }

        /// <summary>
        /// Writes an empty value, so IsAuthUpdated returns false until a date is stored again.
        /// </summary>
        public bool UpdateOrAddAuth()
        {
            return UpdateOrAddAuth(Path.UPLOAD_INFO + "_AuthToken", string.Empty);
        }

        /// <summary>
        /// Reads the status row named by rotinaObj.HealthCheck() and reports whether it marks
        /// datePAF as being processed, per GetExportationStatus.
        /// </summary>
        public bool ControlExportationPAF(RotinaObj rotinaObj, DateTime datePAF)
        {
            return GetExportationStatus(this.GetPermissionUpload(rotinaObj.HealthCheck()), datePAF);
        }

        /// <summary>
        /// Writes the routine's status row; tipoProcesso picks Constantes.PROCESSING or
        /// Constantes.NOTYETPROCESSED as the third part.
        /// </summary>
        public bool ControlExportationPAF(RotinaObj rotinaObj, DateTime datePAF, bool tipoProcesso)
        {
            return this.UpdateOrAddAuth(rotinaObj.HealthCheck(), DeterminarTipoProcesso(datePAF, tipoProcesso));
        }

        /// <summary>
        /// Builds "first|second|third": the date formatted with Constantes.CURRENT_CULTURE used as
        /// a format string, then with Util.DATE_FORMAT, both under the invariant culture, then the
        /// processing flag. GetExportationStatus compares the first part the same way, so the two
        /// methods must keep the same format for a value to match.
        /// </summary>
        internal static string DeterminarTipoProcesso(DateTime date, bool tipoProcesso)
        {
            return date.ToString(Constantes.CURRENT_CULTURE, CultureInfo.InvariantCulture) + DATA_PAF_SEPARATOR + date.ToString(Util.DATE_FORMAT, CultureInfo.InvariantCulture) + DATA_PAF_SEPARATOR + (tipoProcesso ? Constantes.PROCESSING : Constantes.NOTYETPROCESSED);
        }

        /// <summary>
        /// A value matches only if, after trimming, it splits on '|' into exactly three parts, the
        /// first equals the date formatted as in DeterminarTipoProcesso, and the third equals
        /// Constantes.PROCESSING. The middle part is not checked. A value written by
        /// DeterminarTipoProcesso(date, true) for the same date passes as long as neither formatted
        /// date contains '|'. Empty, shorter or longer values give false.
        /// </summary>
        internal static bool GetExportationStatus(string dateFile, DateTime date)
        {
            if (string.IsNullOrEmpty(dateFile))
            {
                return false;
            }

            string[] status = dateFile.Trim().Split(DATA_PAF_SEPARATOR);

            return status.Length == 3 && status[0] == date.ToString(Constantes.CURRENT_CULTURE, CultureInfo.InvariantCulture) && status[2] == Constantes.PROCESSING;
        }

        /// <summary>
        /// Upsert of one row: a select decides between the update and the insert command, and true
        /// means the chosen command ran without throwing. Only the insert passes a starting date,
        /// set to Constantes.INVALID_DATETIME.
        /// </summary>
        private bool UpdateOrAddAuth(string rowName, string rowValue)
        {
            try
            {
                if (connection == null)
                {
                    return false;
                }

                ODBCManager ODBC = new ODBCManager
                {
                    CommandModel = ComandosSQL.SQL_SELECT_OR_INSERT_AUTH_UPDATED,
                    TableName = Path.UPLOAD_INFO
                };

                ODBC.AddArgumentsValue(Constantes.ROWNAME, Path.UPLOAD_SECTION);
                ODBC.AddArgumentsValue(Constantes.ROWPAR, rowName);

                using (DataTable table = connection.GetDataTable(ODBC, false))
                {
                    if (table != null && table.Rows.Count > 0)
                    {
                        // Atualização
                        ODBCManager ODBCUPDATE = new ODBCManager
                        {
                            CommandModel = ComandosSQL.SQL_UPDATE_AUTH_UPDATED,
                            TableName = Path.UPLOAD_INFO
                        };
                        ODBCUPDATE.AddArgumentsValue(Constantes.ROWVALUE, rowValue);
                        ODBCUPDATE.AddArgumentsValue(Constantes.ROWNAME, Path.UPLOAD_SECTION);
                        ODBCUPDATE.AddArgumentsValue(Constantes.ROWPAR, rowName);

                        ((ConexaoDBODBC)connection).ExecuteCommand(ODBCUPDATE, false);

                    }
                    else
                    {
                        // Inserção
                        ODBCManager ODBCINSERT = new ODBCManager
                        {
                            CommandModel = ComandosSQL.SQL_INSERT_AUTH_UPDATED,
                            TableName = Path.UPLOAD_INFO
                        };

                        ODBCINSERT.AddArgumentsValue(Constantes.ROWNAME, Path.UPLOAD_SECTION);
                        ODBCINSERT.AddArgumentsValue(Constantes.ROWPAR, rowName);
                        ODBCINSERT.AddArgumentsValue(Constantes.ROWVALUE, rowValue);
                        ODBCINSERT.AddArgumentsValue(Constantes.STARTINGDATE, Constantes.INVALID_DATETIME);

                        ((ConexaoDBODBC)connection).ExecuteCommand(ODBCINSERT, false);

                    }
                }

                return true;
            }
            catch
            {
                return false;
            }
        }
    }
}
