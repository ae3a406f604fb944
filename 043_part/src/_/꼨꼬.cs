using System;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꼨
{
    /// <summary>
    /// Records a reversal debit received by ReversalPayloadQueue, written from that caller in the form
    /// of DebitRequestRepository: one insert with the reversal date, inside the caller's transaction,
    /// logged; a failure rolls the transaction back and gives false. Its table is in the stand-in
    /// schema (091-torretro-banking.sql).
    /// </summary>
    public class 꼨꼬
    {
        public bool 꽀(꽇.꽇꽂.ConteudoEstorno estorno, MultiConexaoSybase conexao)
        {
            try
            {
                ODBCManager comando = new ODBCManager { CommandModel = "INSERT INTO BETHADBA.TORRETRO_ESTORNOS_DEBITO (DATA_ESTORNO) VALUES (?)", TableName = "TORRETRO_ESTORNOS_DEBITO" };
                comando.AddArgumentsValue("DATA_ESTORNO", estorno.꾗꽨);
                conexao.ExecuteCommand(comando, true);
            }
            catch (Exception erro)
            {
                conexao.RollbackTransaction();
                global::꽀.꼟.꽀("Estorno de débito não gravado: " + erro.Message, System.Threading.Thread.CurrentThread.Name, "TORRETRO_ESTORNOS_DEBITO", a.gv.꼣(), conexao);
                return false;
            }

            return true;
        }
    }
}
