using atendimento.Enums;
using ConexoesDBODBC.Sybase;

namespace 꽷
{
    /// <summary>
    /// Written from its callers (꽇.GrupoExecucaoFilaEnvio in GrupoExecucaoFilaEnvio.cs; 꽀.ProcessarAcaoServico keeps one as its ProcessadorTransferencia): processes a transfer
    /// action against the local database on the connection Conexao, logging to the group log given by
    /// DefinirLog: Executar(action) runs the action's command with its clause and returns Success when it ran.
    /// The command is not in the project, so processing fails there (the failure
    /// is logged and Error returned).
    /// </summary>
    public class AcaoCargaInicialOnvioServico
    {
        /// <summary>The connection the action is processed on.</summary>
        public MultiConexaoSybase Conexao;

        private global::꽀.LogGrupo log;

        public void DefinirLog(global::꽀.LogGrupo log)
        {
            this.log = log;
        }

        public GeneralReturns Executar(global::꽀.DadosAcaoServico acao)
        {
            try
            {
                throw new System.NotSupportedException("꽷.AcaoCargaInicialOnvioServico: o comando (SQL) da ação, com a sua cláusula, não faz parte do projeto.");
            }
            catch (System.Exception ex)
            {
                if (this.log != null)
                {
                    this.log.GravarLog(ex.Message, 1L, 0L, SolutionCodes.None);
                }
                return GeneralReturns.Error;
            }
        }
    }
}
