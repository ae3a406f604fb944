/*
 * Writes operation-log rows for Reinf traffic through ODBCManager commands on the shared
 * connection. RegisterSending logs one send row whose JSON payload holds the transmission code and
 * the event protocol. It is called after ReadResponse has set that protocol. RegisterReturns reads
 * pending return rows for a code, key and status. For each row it logs a receive row with that
 * row's three codes as JSON, then calls ReinfEvent.RegisterReturn with them. Both methods return
 * Success even when an insert fails; the failure only goes to the logger.
 */
using Common;
using Constants;
using atendimento.Enums;
using ConexoesDBODBC.ConexoesDBBase;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;
using System;
using System.Collections.Generic;
using System.Data;
using EventLogger = 꽀.LogGrupo;

namespace ReinfData
{
    public class ReinfOperationLog
    {
        /// <summary>
        /// The JSON log is a ParameterList with two name/value parameters serialized by Json.NET,
        /// so code 15 and protocol P become one Items array of two entries.
        /// </summary>
        public static GeneralReturns RegisterSending(MultiConexaoSybase connection, EventLogger logger, ReinfBatch batch)
        {
            ParameterList parameters = new ParameterList();
            parameters.Items = new List<Parameter>();
            Parameter codeParameter = new Parameter();
            Parameter protocolParameter = new Parameter();
            codeParameter.Name = StringTable.KeyCode();
            // If the code does not fit an int, Convert.ToInt32 throws. This is outside the try, so
            // that exception reaches the caller instead of the logger.
            codeParameter.Value = Convert.ToInt32(batch.Transmission.GetCode());
            protocolParameter.Name = StringTable.KeyProtocol();
            protocolParameter.Value = batch.Event.GetProtocol();
            parameters.Items.Add(codeParameter);
            parameters.Items.Add(protocolParameter);
            string jsonLog = JsonConvert.SerializeObject(parameters);

            try
            {
                string command = ReinfQueries.InsertOperationLog();
                ODBCManager insert = new ODBCManager();
                insert.CommandModel = command.ToString();
                // The row is tagged as an EfdReinfEnvio send from OnvioMessenger with no defined
                // destination, company 0, the current local time and the Start state. The
                // transmission code goes under the CodeField argument name.
                insert.AddArgumentsValue(StringTable.ArgTable(), (int)OperationTables.EfdReinfEnvio);
                insert.AddArgumentsValue(StringTable.ArgJsonLog(), jsonLog);
                insert.AddArgumentsValue(StringTable.ArgDirection(), (int)OperationCommunications.Send);
                insert.AddArgumentsValue(StringTable.ArgDestinationType(), (int)OperationDestinationTypes.NoDefined);
                insert.AddArgumentsValue(StringTable.CodeField(), batch.Transmission.GetCode());
                insert.AddArgumentsValue(StringTable.ArgOriginType(), (int)OperationOriginTypes.OnvioMessenger);
                insert.AddArgumentsValue(StringTable.ArgCompany(), 0);
                insert.AddArgumentsValue(StringTable.ArgDate(), DateTime.Now);
                insert.AddArgumentsValue(StringTable.ArgStatus(), (int)OperationStatesCode.Start);

                ((ConexaoDBODBC)connection).ExecuteCommand(insert, false);
            }
            catch (Exception ex)
            {
                logger.GravarLog(StringTable.SendLogError() + batch.Transmission.GetCode().ToString() + StringTable.MessageSeparator() + ex.Message, 1, 0, SolutionCodes.None);
            }

            return GeneralReturns.Success;
        }

        public static GeneralReturns RegisterReturns(MultiConexaoSybase connection, EventLogger logger, long code, string key, int status)
        {
            string insertCommand = ReinfQueries.InsertOperationLog();
            string selectCommand = ReinfQueries.SelectPendingReturns();
            ODBCManager select = new ODBCManager();
            select.CommandModel = selectCommand.ToString();
            select.TableName = StringTable.PendingTable();
            // The status is added three times, around one code and one key; changing this order or
            // count changes what the pending-returns query receives.
            select.AddArgumentsValue(StringTable.ArgPendingStatus(), status);
            select.AddArgumentsValue(StringTable.ArgPendingStatus(), status);
            select.AddArgumentsValue(StringTable.ArgPendingCode(), code);
            // A null key throws here, before any query runs, and the exception reaches the caller.
            select.AddArgumentsValue(StringTable.ArgPendingKey(), key.ToString());
            select.AddArgumentsValue(StringTable.ArgPendingStatus(), status);

            // The select is outside any try, so a query failure reaches the caller. An empty
            // result logs nothing and still returns Success.
            using (DataTable dt = connection.GetDataTable(select, false))
            {
                foreach (DataRow dr in dt.Rows)
                {
                    // Each code is read with Convert.ToInt32 and widened to long. A column value
                    // outside the int range throws, ends the loop and reaches the caller.
                    long firstCode = Convert.ToInt32(dr[StringTable.CodeField()]);
                    long secondCode = Convert.ToInt32(dr[StringTable.SecondCodeField()]);
                    long thirdCode = Convert.ToInt32(dr[StringTable.ThirdCodeField()]);

                    ParameterList parameters = new ParameterList();
                    parameters.Items = new List<Parameter>();
                    Parameter firstParameter = new Parameter();
                    Parameter secondParameter = new Parameter();
                    Parameter thirdParameter = new Parameter();
                    firstParameter.Name = StringTable.KeyCode();
                    firstParameter.Value = firstCode;
                    secondParameter.Name = StringTable.KeySecondCode();
                    secondParameter.Value = secondCode;
                    thirdParameter.Name = StringTable.KeyThirdCode();
                    thirdParameter.Value = thirdCode;
                    parameters.Items.Add(firstParameter);
                    parameters.Items.Add(secondParameter);
                    parameters.Items.Add(thirdParameter);

                    string jsonLog = JsonConvert.SerializeObject(parameters);

                    try
                    {
                        ODBCManager insert = new ODBCManager();
                        insert.CommandModel = insertCommand.ToString();
                        insert.AddArgumentsValue(StringTable.ArgTable(), (int)OperationTables.EfdReinfRetorno);
                        insert.AddArgumentsValue(StringTable.ArgJsonLog(), jsonLog);
                        insert.AddArgumentsValue(StringTable.ArgDirection(), (int)OperationCommunications.Receive);
                        insert.AddArgumentsValue(StringTable.ArgDestinationType(), (int)OperationDestinationTypes.NoDefined);
                        // Unlike the JSON payload, this argument gets the code passed in, not the
                        // row's own code, so every row from one call is logged under the same
                        // code.
                        insert.AddArgumentsValue(StringTable.CodeField(), code);
                        insert.AddArgumentsValue(StringTable.ArgOriginType(), (int)OperationOriginTypes.OnvioMessenger);
                        insert.AddArgumentsValue(StringTable.ArgCompany(), 0);
                        insert.AddArgumentsValue(StringTable.ArgDate(), DateTime.Now);
                        insert.AddArgumentsValue(StringTable.ArgStatus(), (int)OperationStatesCode.Start);

                        ((ConexaoDBODBC)connection).ExecuteCommand(insert, false);
                    }
                    catch (Exception ex)
                    {
                        logger.GravarLog(StringTable.ReturnLogError() + code.ToString() + StringTable.MessageSeparator() + ex.Message, 1, 0, SolutionCodes.None);
                    }

                    // RegisterReturn runs for each row even when the log insert above failed,
                    // since that failure is caught and only logged.
                    ReinfEvent.RegisterReturn(connection, logger, firstCode, secondCode, thirdCode);
                }
            }
            return GeneralReturns.Success;
        }
    }
}
