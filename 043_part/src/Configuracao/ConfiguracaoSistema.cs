using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;
using Recursos;

namespace Configuracao
{
    /// <summary>
    /// Whether this system's configuration row exists (VerificaConfigInicial, for the destinations
    /// that need only the system configured). Written from its caller: the row is the one
    /// RecuperaConfiguracoes reads, selected by the fixed system code.
    /// </summary>
    public class ConfiguracaoSistema
    {
        private readonly MultiConexaoSybase conexao;

        public ConfiguracaoSistema(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public bool Existe()
        {
            ODBCManager manager = new ODBCManager() { CommandModel = ComandosSql.SelecionaConfiguracao(), TableName = Textos.TabelaConfiguracao() };
            manager.AddArgumentsValue(Textos.ArgumentoCodigoSistema(), Textos.CodigoSistema());
            using (DataTable tabela = conexao.GetDataTable(manager, false))
            {
                return tabela.Rows.Count > 0;
            }
        }
    }
}
