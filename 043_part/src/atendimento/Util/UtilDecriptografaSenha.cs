using atendimento.Enums;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.Util
{
    /// <summary>
    /// The encryption of the control database's password in the service's configuration: the
    /// command that stores it encrypted after a login with the previous password, and the check of
    /// the stored configuration. Their SQL is hidden in the start's text table.
    /// </summary>
    public static class UtilDecriptografaSenha
    {
        public static void ForceEncryptConfiguration(MultiConexaoSybase conexao)
        {
            ODBCManager comando = new ODBCManager { CommandModel = atendimento.Services.TextosInicializacao.ComandoCriptografarConfiguracao() };
            conexao.ExecuteCommand(comando, false);
        }

        /// <summary>Success when the stored configuration has its password encrypted.</summary>
        public static GeneralReturns VerificarConfiguracao(MultiConexaoSybase conexao)
        {
            ODBCManager consulta = new ODBCManager { CommandModel = atendimento.Services.TextosInicializacao.ConsultaConfiguracaoCriptografada(), TableName = atendimento.Services.TextosInicializacao.TabelaConfiguracao() };
            using (System.Data.DataTable tabela = conexao.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0 ? GeneralReturns.Success : GeneralReturns.Error;
            }
        }
    }
}
