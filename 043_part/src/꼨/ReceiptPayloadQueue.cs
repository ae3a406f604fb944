/*
 * Queues receipt JSON payloads and later turns each one into a debit request. SavePayload stores a
 * payload only when its GUID is not yet queued. ProcessPendingPayloads reads the pending rows and
 * calls ProcessPayload for each one, which advances the receipt last date and inserts the debit
 * request in a single transaction. Each success marks its row and writes the table back at once.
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
    public class ReceiptPayloadQueue
    {
        public void SavePayload(string result, MultiConexaoSybase multiConexaoSybase)
        {
            StringBuilder query = new StringBuilder();

            try
            {
                // A null or invalid GUID makes PayloadExists log and report the payload as absent,
                // and then Guid.Parse in the insert throws into the catch below.
                string? guid = JsonConvert.DeserializeObject<꽇.DocumentoRecibo>(result).꾍꽅;

                if (!PayloadExists(guid, multiConexaoSybase))
                {
                    query.Append(a.gv.꼫꼽());
                    query.Append(a.gv.꼥꽱());

                    //Insert
                    ODBCManager command = new ODBCManager();
                    command.CommandModel = query.ToString();
                    command.TableName = a.gv.꼫꼡();
                    command.AddArgumentsValue(a.gv.꼥꾎(), result);
                    command.AddArgumentsValue(a.gv.꽏꽠(), Guid.Parse(guid));
                    // This insert runs outside any transaction, unlike the contract queue's
                    // insert.
                    multiConexaoSybase.ExecuteCommand(command, false);
                }
            }
            catch (Exception e)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼫꼯() + e.Message, System.Threading.Thread.CurrentThread.Name, a.gv.꼫꼿(), a.gv.꼣(), multiConexaoSybase);
                // A payload that was not saved reaches the caller, which would otherwise lose the
                // receipt.
                throw;
            }
        }

        private bool PayloadExists(string guid, MultiConexaoSybase multiConexaoSybase)
        {
            StringBuilder query = new StringBuilder();

            try
            {
                query.Append(a.gv.꼫꽔());
                query.Append(a.gv.꼫꽉());

                ODBCManager command = new ODBCManager();
                command.CommandModel = query.ToString();
                command.TableName = a.gv.꼫꼡();
                command.AddArgumentsValue(a.gv.꼦꼠(), Guid.Parse(guid));

                using (DataTable DTExiste = multiConexaoSybase.GetDataTable(command, false))
                {
                    // Existence means any returned row, not a count value; a failure is logged and
                    // treated as absent.
                    return DTExiste.Rows.Count > 0;
                }
            }
            catch (Exception e)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼫꼯() + e.Message, System.Threading.Thread.CurrentThread.Name, a.gv.꼫꼷(), a.gv.꼣(), multiConexaoSybase);
                return false;
            }
        }
        public GeneralReturns ProcessPendingPayloads(MultiConexaoSybase multiConexaoSybase)
        {
            StringBuilder query = new StringBuilder();
            try
            {
                query.Append(a.gv.꼫꼼());
                query.Append(a.gv.꼫꽚());
                query.Append(a.gv.꼫꼪());
                ODBCManager command = new ODBCManager();
                command.CommandModel = query.ToString();
                command.TableName = a.gv.꼫꽓();

                using (DataTable DTRetorno = multiConexaoSybase.GetDataTable(command, false))
                {
                    foreach (DataRow item in DTRetorno.Rows)
                    {
                        // The row is marked and the whole table is written back right after each
                        // success, so marks already written survive if a later payload stops the
                        // loop.
                        if (ProcessPayload(item[a.gv.꼺꽽()].ToString(), multiConexaoSybase))
                        {
                            item[a.gv.꾅꽔()] = DateTime.Now;
                            item[a.gv.꼺꽘()] = 1;
                            multiConexaoSybase.UpdateDataTable(DTRetorno, command, false);
                        }
                    }
                }
            }
            catch (Exception e)
            {
                // Errors are logged and Success is still returned.
                global::꽀.EventLogServico.IncluirLog(a.gv.꼫꼯() + e.Message, System.Threading.Thread.CurrentThread.Name, a.gv.꼫꽨(), a.gv.꼣(), multiConexaoSybase);
            }

            return GeneralReturns.Success;
        }

        private bool ProcessPayload(string result, MultiConexaoSybase multiConexaoSybase)
        {
            bool isOK = false;
            // Deserialization runs before the try, so a malformed payload throws out of this
            // method into the loop's catch and ends the run for the remaining rows.
            꽇.DocumentoRecibo payloadReceipt = JsonConvert.DeserializeObject<꽇.DocumentoRecibo>(result);
            DebitRequestRepository DML_ReciptDebit = new DebitRequestRepository();
            try
            {
                multiConexaoSybase.BeginTransaction();

                ReceiptLastDateRepository DML_CMR_Update = new ReceiptLastDateRepository();
                // The last date is advanced in the same transaction as the debit insert, so a
                // rollback undoes both.
                DML_CMR_Update.UpdateLastDate(payloadReceipt.꼳꼫.꽯꾕, multiConexaoSybase, true);

                var debitInserted = DML_ReciptDebit.InsertDebitRequest(payloadReceipt.꼳꼫, multiConexaoSybase, true);

                // When the insert reports false the transaction is rolled back.
                if (debitInserted)
                {
                    isOK = true;
                    multiConexaoSybase.CommitTransaction();
                }
                else
                {
                    multiConexaoSybase.RollbackTransaction();
                }

                return isOK;
            }
            catch (Exception err)
            {
                // An exception rolls back, is logged and returns false, so the row stays unmarked.
                multiConexaoSybase.RollbackTransaction();
                global::꽀.EventLogServico.IncluirLog(a.gv.꼫꼯() + err.Message, System.Threading.Thread.CurrentThread.Name, a.gv.꼫꽨(), a.gv.꼣(), multiConexaoSybase);
                return false;
            }
        }
    }
}
