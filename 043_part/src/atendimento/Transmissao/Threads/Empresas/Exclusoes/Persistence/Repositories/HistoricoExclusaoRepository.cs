using System;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.Transmissao.Threads.Empresas.Exclusoes.Persistence.Repositories
{
    /// <summary>
    /// The history of the exclusions database: a line (restoration name and text, with the moment)
    /// written inside the restoration's transaction, so it is kept only when the restoration is.
    /// </summary>
    public class HistoricoExclusaoRepository
    {
        private readonly MultiConexaoSybase conexao;

        public HistoricoExclusaoRepository(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void Registrar(string nome, string texto)
        {
            ODBCManager comando = new ODBCManager { CommandModel = TextosRestauracao.InsertHistorico(), TableName = TextosRestauracao.TabelaHistorico() };
            comando.AddArgumentsValue(TextosRestauracao.ParametroNome(), nome);
            comando.AddArgumentsValue(TextosRestauracao.ParametroMensagem(), texto);
            comando.AddArgumentsValue(TextosRestauracao.ParametroMomento(), DateTime.Now);
            this.conexao.ExecuteCommand(comando, false);
        }
    }
}
