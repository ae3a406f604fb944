using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace 꽀
{
    /// <summary>
    /// The control record of a run of the eSocial dismissal load
    /// (BETHADBA.GEESOCIAL_DESLIGAMENTO_CONTROLE): 꾓 opens it, and 꽀 closes it when the run ends.
    /// </summary>
    public class 꽈
    {
        /// <summary>The id of the open control record (0 while none is open).</summary>
        internal long Codigo;

        /// <summary>Closes the run: its end time is written.</summary>
        public void 꽀(MultiConexaoSybase conexao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = "UPDATE BETHADBA.GEESOCIAL_DESLIGAMENTO_CONTROLE SET FIM = CURRENT TIMESTAMP WHERE CODIGO = ?" };
            comando.AddArgumentsValue("CODIGO", this.Codigo);
            conexao.ExecuteCommand(comando);
        }
    }
}
