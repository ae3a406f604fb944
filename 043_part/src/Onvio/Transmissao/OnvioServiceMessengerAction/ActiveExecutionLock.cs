using System;
using System.Data;
using atendimento.Transmissao.OnvioMessenger.DAO;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace Onvio.Transmissao.OnvioServiceMessengerAction
{
    /// <summary>
    /// Keeps a single running action synchronization per database: TryAcquire takes the lock row
    /// for this instance (or renews it when this instance already holds it) and answers false when
    /// another instance holds it.
    /// </summary>
    public class ActiveExecutionLock
    {
        private readonly MultiConexaoSybase conexao;

        public ActiveExecutionLock(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public bool TryAcquire()
        {
            ODBCManager comando = new ODBCManager
            {
                CommandModel = SQLCommands.TB_ACTIVE_EXECUTION_ACQUIRE,
                TableName = FieldsDAO.TB_ACTIVE_EXECUTION_TABLE_NAME
            };
            comando.AddArgumentsValue(FieldsDAO.COLUMN_APP_INSTANCE, global::꽀.FonteDadosServico.NomeConexao());
            return this.conexao.ExecuteCommand(comando, false) > 0;
        }
    }
}
