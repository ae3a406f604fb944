/*
 * Inserts a debit request row keyed by the request's GUID through the caller's connection and
 * reports whether it ran without an exception.
 */
using System;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Newtonsoft.Json;

namespace 꼨
{
    public class DebitRequestRepository
    {
        public bool InsertDebitRequest(꽒.DebitRequest debitRequest, MultiConexaoSybase multiConexaoSy, bool useUow = false)
        {
            int retorno = 0;
            try
            {
                var comando = MontadorComando.Montar();

                ODBCManager command = new ODBCManager();
                command.CommandModel = comando.ToString();
                command.TableName = a.gv.꼫꽑();
                command.AddArgumentsValue(a.gv.꼨꽣(), Guid.Parse(debitRequest.꽯꽴.ToString()));
                retorno = multiConexaoSy.ExecuteCommand(command, useUow);
            }
            catch (Exception err)
            {
                // On failure this method rolls back the connection's transaction itself before
                // logging, so a caller that opened a transaction finds it already rolled back.
                multiConexaoSy.RollbackTransaction();
                global::꽀.EventLogServico.IncluirLog(a.gv.꼫꽂() + debitRequest.꽯꽴.ToString() + System.Environment.NewLine + a.gv.꼫꾄() + err.Message, System.Threading.Thread.CurrentThread.Name, a.gv.꼫꼬(), a.gv.꼣(), multiConexaoSy);
                return false;
            }

            // True is returned even when no row was affected; only a positive count writes the
            // success log entry.
            if (retorno > 0)
            {
                global::꽀.EventLogServico.IncluirLog(a.gv.꼫꽭() + debitRequest.꽯꽴.ToString(), System.Threading.Thread.CurrentThread.Name, a.gv.꼫꽱(), a.gv.꼢(), multiConexaoSy);
            }

            return true;
        }
    }
}
