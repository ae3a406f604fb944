using System.Threading;
using atendimento.Transmissao.Threads.Empresas.Exclusoes.Domain.Entities;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.Transmissao.Threads.Empresas.Exclusoes.Persistence.Repositories
{
    /// <summary>
    /// Restores one delinquent client's data for a restoration: runs the restore command of the
    /// client's company (hidden texts of the restoration) unless the run was cancelled.
    /// </summary>
    public class RestauradorCliente
    {
        private readonly MultiConexaoSybase conexao;

        public RestauradorCliente(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public void Restaurar(RestauracaoCliente restauracao, ClienteInadimplente cliente, CancellationToken cancelamento)
        {
            cancelamento.ThrowIfCancellationRequested();
            ODBCManager comando = new ODBCManager { CommandModel = TextosRestauracao.ComandoRestaurarCliente(), TableName = TextosRestauracao.TabelaClientes() };
            comando.AddArgumentsValue(TextosRestauracao.ParametroCodigo(), restauracao.Codigo);
            comando.AddArgumentsValue(TextosRestauracao.ParametroCodigoEmpresa(), cliente.CodigoEmpresa);
            this.conexao.ExecuteCommand(comando, false);
        }
    }
}
