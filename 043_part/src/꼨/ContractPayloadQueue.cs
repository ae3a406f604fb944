/*
 * Stores incoming contract JSON payloads in a queue table and applies them later. SavePayload
 * deserializes a payload, checks its GUID with PayloadExists and inserts it inside a transaction,
 * so a GUID already present is not inserted again. ProcessPendingPayloads reads the pending rows
 * and passes each text to ProcessPayload. In its own transaction, ProcessPayload advances the
 * contract last date and calls Save or SaveBenefits on BenefitContractRepository according to the
 * payload origin; the succeeded rows are then marked and written back in a single UpdateDataTable
 * call. Failures are logged through EventLogServico rather than thrown.
 */
using System;
using System.Data;
using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    public class ContractPayloadQueue
    {
        public void SavePayload(string result, MultiConexaoSybase multiConexaoSybase)
        {
            try
            {
                꽇.DocumentoContrato payload = Newtonsoft.Json.JsonConvert.DeserializeObject<꽇.DocumentoContrato>(result);

                // Any failure here is only logged after the rollback, including a payload whose id
                // isn't a valid GUID, so the caller is not told the payload was not stored.
                multiConexaoSybase.BeginTransaction();

                if (!PayloadExists(payload.꾍꽅, multiConexaoSybase))
                {
                    ODBCManager odbcManager = new ODBCManager();
                    odbcManager.CommandModel = 꼨꽱.꾅();
                    odbcManager.TableName = 꼨꽱.꽩();
                    odbcManager.AddArgumentsValue(꼨꽱.꽮(), result);
                    odbcManager.AddArgumentsValue(꼨꽱.꽣(), Guid.Parse(payload.꾍꽅));
                    multiConexaoSybase.ExecuteCommand(odbcManager, true);
                }

                multiConexaoSybase.CommitTransaction();
            }
            catch (Exception err)
            {
                multiConexaoSybase.RollbackTransaction();
                global::꽀.EventLogServico.IncluirLog(꼨꽱.꽒(err.Message), System.Threading.Thread.CurrentThread.Name, a.gv.꼫꼟(), a.gv.꼣(), multiConexaoSybase);
            }

        }
        public GeneralReturns ProcessPendingPayloads(MultiConexaoSybase multiConexaoSybase)
        {
            try
            {
                ODBCManager odbcManager = new ODBCManager();
                odbcManager.CommandModel = 꼨꽱.꼲();
                odbcManager.TableName = 꼨꽱.꽩();

                using (DataTable dataTable = multiConexaoSybase.GetDataTable(odbcManager, false))
                {
                    foreach (DataRow linhaDataTable in dataTable.Rows)
                    {
                        // A row whose payload succeeds gets a processed time and the flag 1, in
                        // memory only; rows that fail stay unchanged.
                        if (ProcessPayload(linhaDataTable[꼨꽱.꽮()].ToString(), multiConexaoSybase))
                        {
                            linhaDataTable[꼨꽱.꽃()] = DateTime.Now;
                            linhaDataTable[꼨꽱.꽦()] = 1;
                        }
                    }

                    // One write after the loop persists every marked row, so if an exception stops
                    // the loop no marks from this run are written, even though the payloads
                    // already processed stay committed.
                    multiConexaoSybase.UpdateDataTable(dataTable, odbcManager, false);
                }
            }
            catch (Exception err)
            {
                // The failure is logged and the method still reports Success, exactly as on the
                // normal path.
                global::꽀.EventLogServico.IncluirLog(꼨꽱.꾈(err.Message), System.Threading.Thread.CurrentThread.Name, a.gv.꼫꾒(), a.gv.꼣(), multiConexaoSybase);
                return GeneralReturns.Success;
            }

            return GeneralReturns.Success;
        }

        private bool ProcessPayload(string result, MultiConexaoSybase multiConexaoSybase)
        {
            try
            {
                // Each payload gets its own transaction, so the last-date update and the save
                // below commit or roll back together.
                multiConexaoSybase.BeginTransaction();

                꽇.DocumentoContrato payload = Newtonsoft.Json.JsonConvert.DeserializeObject<꽇.DocumentoContrato>(result);
                BenefitContractRepository payloadConfirmacaoBD = new BenefitContractRepository(payload.꼳꽤.꼮꼟, multiConexaoSybase);
                ContractLastDateRepository.GetInstance().UpdateLastDate(payload.꼳꽤.꼮꾒, multiConexaoSybase, true);

                PayloadOrigin payloadOrigin;
                // If the origin text isn't a PayloadOrigin name, TryParse leaves the enum's
                // default value, and a value matching neither case skips the switch and commits
                // only the last-date update.
                Enum.TryParse(payload.꼳꽤.꼮꽞.꼮꼧, out payloadOrigin);

                switch (payloadOrigin)
                {
                    case PayloadOrigin.ACTIVE_BENEFITS_CONTRACT:
                        {
                            long contractResult = payloadConfirmacaoBD.Save(payload.꼳꽤, multiConexaoSybase);

                            // Save result 1 is followed by RemoveEntries, result 2 is accepted
                            // with no further work, and any other value throws so the catch undoes
                            // the transaction.
                            if (contractResult == 1)
                            {
                                payloadConfirmacaoBD.RemoveEntries(multiConexaoSybase);
                            }
                            else if (contractResult != 2)
                            {
                                throw new Exception(꼨꽱.꼝());
                            }
                            break;
                        }
                    case PayloadOrigin.RECHARGE_RECEIPT:
                        if (!payloadConfirmacaoBD.SaveBenefits(payload.꼳꽤, multiConexaoSybase))
                        {
                            throw new Exception(꼨꽱.꽘());
                        }
                        break;
                }


                multiConexaoSybase.CommitTransaction();
                return true;
            }
            catch (Exception err)
            {
                // After the rollback a new short transaction is opened only for the log write, so
                // the log entry is committed while the payload's changes stay undone.
                multiConexaoSybase.RollbackTransaction();
                multiConexaoSybase.BeginTransaction();
                global::꽀.EventLogServico.IncluirLog(꼨꽱.꽷(err.Message), System.Threading.Thread.CurrentThread.Name, a.gv.꼫꽞(), a.gv.꼣(), multiConexaoSybase);
                multiConexaoSybase.CommitTransaction();
                return false;
            }
        }

        private bool PayloadExists(string guid, MultiConexaoSybase multiConexaoSybase)
        {
            try
            {
                ODBCManager odbcManager = new ODBCManager();
                odbcManager.CommandModel = 꼨꽱.꽄();
                odbcManager.TableName = 꼨꽱.꽩();
                odbcManager.AddArgumentsValue(꼨꽱.꽣(), Guid.Parse(guid));

                using (DataTable contagem = multiConexaoSybase.GetDataTable(odbcManager, false))
                {
                    int resultadoContagem;
                    // True only when the first row's count parses as an integer above zero. An
                    // empty table throws on Rows[0] and, like any failure, is logged and reported
                    // as absent, which lets SavePayload go on to the insert.
                    return Int32.TryParse(contagem.Rows[0][꼨꽱.꾑()].ToString(), out resultadoContagem) && resultadoContagem > 0;
                }
            }
            catch (Exception err)
            {
                global::꽀.EventLogServico.IncluirLog(꼨꽱.꽇(err.Message), System.Threading.Thread.CurrentThread.Name, a.gv.꼫꼧(), a.gv.꼣(), multiConexaoSybase);
                return false;
            }
        }
    }
}
