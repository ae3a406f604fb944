using ConexoesDBODBC;
using System;

namespace BackupNuvem.Comum
{
    /// <summary>
    /// The client's contract check (written from its callers, the daily helper thread here and the
    /// desktop app): the backend answers, for the client it logged in as, its contract data, which
    /// the callers read as a DadosCliente in JSON and store. The backend's contract route is not in
    /// the project, so the check fails plainly and nothing passes it.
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
            throw new NotSupportedException("BackupUtils: a rota do contrato do cliente no servidor não faz parte do projeto.");
        }
    }
}
