using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace TransbordoUniversal
{
    /// <summary>
    /// Removes a package's protocols once their data was sent (ExecutorProtocolo): one candidate's
    /// protocol by its column, the package's protocol, or every protocol of the package. The status
    /// the API answered goes with the removal; the SQL is in the executor's hidden table. True when
    /// the removal ran.
    /// </summary>
    public class RemocaoProtocolo
    {
        public Transbordo objTransbordo;
        public ControleGrupoExecucao controleGrupo;
        public MultiConexaoSybase objConexao;
        public ConsultaProtocolo objProtocolo;

        public bool removerProtocoloCandidato(string statusHttp, long protocoloId, string colunaProtocolo)
        {
            ODBCManager comando = new ODBCManager { CommandModel = string.Format(TextosTransbordo.SqlRemoverProtocoloCandidato(), colunaProtocolo) };
            comando.AddArgumentsValue(TextosTransbordo.ArgumentoStatus(), statusHttp);
            comando.AddArgumentsValue(TextosTransbordo.ArgumentoProtocolo(), protocoloId);
            return this.objConexao.ExecuteCommand(comando, false) >= 0;
        }

        public bool removerProtocoloPacote(string statusHttp)
        {
            return this.Remover(TextosTransbordo.SqlRemoverProtocoloPacote(), statusHttp);
        }

        public bool removerProtocolo(string statusHttp)
        {
            return this.Remover(TextosTransbordo.SqlRemoverProtocolos(), statusHttp);
        }

        private bool Remover(string sql, string statusHttp)
        {
            ODBCManager comando = new ODBCManager { CommandModel = sql };
            comando.AddArgumentsValue(TextosTransbordo.ArgumentoStatus(), statusHttp);
            comando.AddArgumentsValue(TextosTransbordo.ArgumentoPacote(), this.objTransbordo.pacoteId());
            return this.objConexao.ExecuteCommand(comando, false) >= 0;
        }
    }
}
