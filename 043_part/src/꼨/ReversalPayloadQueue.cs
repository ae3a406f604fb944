/*
 * Queues reversal JSON payloads and applies them later. SavePayload stores a payload only when its
 * GUID is not yet queued. ProcessPendingPayloads hands each pending row to ProcessPayload, which
 * advances the reversal last date and calls ReversalDebitRepository inside one transaction. Each
 * row that succeeds is then marked and written back at once.
 */
using System;
using System.Data;
using System.Linq;
using System.Text;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;

namespace 꼨
{
    public class ReversalPayloadQueue
    {
        public void SavePayload(string result, MultiConexaoSybase multiConexaoSybase)
        {
            StringBuilder query = new StringBuilder();
            try
            {
                // A null or invalid GUID makes PayloadExists log and report the payload as absent,
                // and then Guid.Parse in the insert throws into the catch below.
                string? guid = JsonConvert.DeserializeObject<꽇.DocumentoEstorno>(result).꾍꽅;
                if (!PayloadExists(guid, multiConexaoSybase))
                {
                    query.Append(a.gv.꼫꽅());
                    query.Append(a.gv.꼥꽱());
                    // Inicializando o ODBCManager com o comando construído
                    ODBCManager command = new ODBCManager();
                    command.CommandModel = query.ToString();
                    command.TableName = a.gv.꼫꽧();
                    command.AddArgumentsValue(a.gv.꼥꾎(), result);
                    command.AddArgumentsValue(a.gv.꽏꽠(), Guid.Parse(guid));
                    multiConexaoSybase.ExecuteCommand(command, false);
                }
            }
            catch (Exception e)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼫꾁() + e.Message, System.Threading.Thread.CurrentThread.Name, a.gv.꼫꼭(), a.gv.꼣(), multiConexaoSybase);
                // A payload that was not saved reaches the caller, which would otherwise lose the
                // reversal.
                throw;
            }

        }

        public GeneralReturns ProcessPendingPayloads(MultiConexaoSybase multiConexaoSybase)
        {
            try
            {
                ODBCManager odbcManager = new ODBCManager();
                odbcManager.CommandModel = a.gv.꼫꼛();
                odbcManager.TableName = a.gv.꼫꽧();

                using (DataTable dataTable = multiConexaoSybase.GetDataTable(odbcManager, false))
                {
                    foreach (DataRow linhaDataTable in dataTable.Rows)
                    {
                        // Each success is marked and the table is written back immediately, so
                        // earlier marks persist if a later row stops the loop.
                        if (ProcessPayload(linhaDataTable[a.gv.꼺꽽()].ToString(), multiConexaoSybase))
                        {
                            linhaDataTable[a.gv.꾅꽔()] = DateTime.Now;
                            linhaDataTable[a.gv.꼺꽘()] = 1;
                            multiConexaoSybase.UpdateDataTable(dataTable, odbcManager, false);
                        }
                    }
                }
            }
            catch (Exception err)
            {
                // Failures are logged and the method still returns Success.
                global::꽀.EventLogServico.IncluirLog(a.gv.꼫꾁() + err.Message, System.Threading.Thread.CurrentThread.Name, a.gv.꼫꼸(), a.gv.꼣(), multiConexaoSybase);
                return GeneralReturns.Success;
            }

            return GeneralReturns.Success;
        }


        private bool ProcessPayload(string result, MultiConexaoSybase multiConexaoSybase)
        {
            bool isOk = false;
            // Deserialization is outside the try, so a malformed payload throws into the catch of
            // ProcessPendingPayloads and ends that run.
            꽇.DocumentoEstorno payloadReversal = JsonConvert.DeserializeObject<꽇.DocumentoEstorno>(result);
            ReversalDebitRepository DML_ReciptDebit = new ReversalDebitRepository();
            try
            {
                multiConexaoSybase.BeginTransaction();

                ReversalLastDateRepository DML_CMR_Reversal = new ReversalLastDateRepository();
                DML_CMR_Reversal.UpdateLastDate(payloadReversal.꼳꾑.꾗꽨, multiConexaoSybase, true);

                // The transaction commits whether this call returns true or false; only a false
                // result leaves the row unmarked.
                if (DML_ReciptDebit.꽀(payloadReversal.꼳꾑, multiConexaoSybase)) isOk = true;
                multiConexaoSybase.CommitTransaction();
            }
            catch (Exception err)
            {
                // An exception also rolls back the last-date update, and the error is logged.
                isOk = false;
                multiConexaoSybase.RollbackTransaction();
                global::꽀.EventLogServico.IncluirLog(a.gv.꼫꾁() + err.Message, System.Threading.Thread.CurrentThread.Name, a.gv.꼫꼭(), a.gv.꼣(), multiConexaoSybase);
            }
            return isOk;
        }

        private bool PayloadExists(string guid, MultiConexaoSybase multiConexaoSybase)
        {
            try
            {
                ODBCManager odbcManager = new ODBCManager();
                odbcManager.CommandModel = a.gv.꼫꾆();
                odbcManager.TableName = a.gv.꼫꽧();
                odbcManager.AddArgumentsValue(a.gv.꼦꼠(), Guid.Parse(guid));

                using (DataTable DTContagem = multiConexaoSybase.GetDataTable(odbcManager, false))
                {
                    // int.Parse throws on an empty table or a count that isn't numeric; the catch
                    // logs it and reports the payload as absent.
                    return int.Parse(DTContagem.Rows[0][a.gv.꽫꽌()].ToString()) > 0;
                }
            }
            catch (Exception err)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼫꾁() + err.Message, System.Threading.Thread.CurrentThread.Name, a.gv.꼫꼸(), a.gv.꼣(), multiConexaoSybase);
                return false;
            }
        }
    }
}
