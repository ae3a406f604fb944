using System;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace Services
{
    /// <summary>
    /// Tells the financial-account processing that a notification for a reference date was queued:
    /// one notification row, written in the caller's transaction when asked (the handler queues
    /// the message and notifies in one transaction). Its SQL is in TextosIceberg (not in the project).
    /// </summary>
    public class IcebergNotificationService
    {
        public void Notify(DateTime dataReferencia, MultiConexaoSybase cx, bool emTransacao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = TextosIceberg.InsertNotificacao() };
            comando.AddArgumentsValue(TextosIceberg.ParamDataReferencia(), dataReferencia);
            cx.ExecuteCommand(comando, emTransacao);
        }
    }
}
