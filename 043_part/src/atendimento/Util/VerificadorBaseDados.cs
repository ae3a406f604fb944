using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.Util
{
    /// <summary>
    /// Checks and commands on the control database at the service's start and stop
    /// (LauncherThread): whether the database answers with the return type the service needs
    /// (its query is hidden in the start's text table) and the run of a given command.
    /// </summary>
    public class VerificadorBaseDados
    {
        private readonly MultiConexaoSybase conexao;

        public VerificadorBaseDados(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public bool Verificar()
        {
            ODBCManager consulta = new ODBCManager { CommandModel = atendimento.Services.TextosInicializacao.ConsultaTipoRetornoBase(), TableName = atendimento.Services.TextosInicializacao.TabelaTipoRetornoBase() };
            using (System.Data.DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0;
            }
        }

        public void Executar(string comando)
        {
            this.conexao.ExecuteCommand(new ODBCManager { CommandModel = comando }, false);
        }
    }
}
