using System;
using System.Data;
using ConexoesDBODBC.Sybase;
using ConexoesDBODBC.Util;

namespace atendimento.Transmissao.Threads.Empresas.Exclusoes.Persistence.Repositories
{
    /// <summary>The schedule of the restorations: whether a moment lies in a window the schedule allows.</summary>
    public class AgendamentoRestauracaoRepository
    {
        private readonly MultiConexaoSybase conexao;

        public AgendamentoRestauracaoRepository(MultiConexaoSybase conexao)
        {
            this.conexao = conexao;
        }

        public bool PodeExecutar(DateTime momento)
        {
            ODBCManager consulta = new ODBCManager { CommandModel = TextosRestauracao.SelectAgendamentoVigente(), TableName = TextosRestauracao.TabelaAgendamento() };
            consulta.AddArgumentsValue(TextosRestauracao.ParametroMomento(), momento);
            using (DataTable tabela = this.conexao.GetDataTable(consulta, false))
            {
                return tabela.Rows.Count > 0;
            }
        }
    }
}
