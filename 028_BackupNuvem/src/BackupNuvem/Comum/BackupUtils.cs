using ConexoesDBODBC;
using ServicoBackupNuvem;

namespace BackupNuvem.Comum
{
    /// <summary>
    /// The client's contract check (written from its callers, the daily helper thread here and the
    /// desktop app): the backend answers, for the client it logged in as, its contract data, which
    /// the callers read as a DadosCliente in JSON and store.
    /// </summary>
    public class BackupUtils
    {
        private MultiConexaoSybase iConexao;

        public BackupUtils(MultiConexaoSybase aConexao)
        {
            iConexao = aConexao;
        }

        public Retorno verificarLiberacao()
        {
            return funcoesWeb.ConsultarServidor();
        }
    }
}
