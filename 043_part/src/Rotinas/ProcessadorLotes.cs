using System;
using System.Data;
using System.Threading;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace Rotinas
{
    /// <summary>
    /// Runs one batch query and hands each row's id (first column) to the processing function
    /// (ProcessadorPedidosPendentes). Written from its caller: the batch stops when the function
    /// returns false, and a cancelled token ends it with OperationCanceledException, which the
    /// caller logs as a cancellation.
    /// </summary>
    public static class ProcessadorLotes
    {
        public static void Processar(MultiConexaoSybase db, ODBCManager comando, CancellationToken token, Func<int, bool> processaDados)
        {
            using (DataTable lote = db.GetDataTable(comando))
            {
                foreach (DataRow linha in lote.Rows)
                {
                    token.ThrowIfCancellationRequested();
                    if (!processaDados(Convert.ToInt32(linha[0])))
                    {
                        break;
                    }
                }
            }
        }
    }
}
